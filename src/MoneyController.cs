using UnityEngine;
using UnityEngine.UI;

public class MoneyController : MonoBehaviour {

	public int startMoney;
    public Text moneyTextP;
	public static Text moneyText;
	static int money;


	/// <summary>
	/// Awake resets the static money for each scene and binds the text.
	/// </summary>
	void Awake () {
		money = startMoney;
        moneyText = moneyTextP;
		UpdateMoneyGui ();
	}


	/// <summary>
	/// ammount is a positive cost and is taken off. Money 50 with 30 leaves 20. 60 is refused.
	/// </summary>
	public static bool TakeOffMoney(int ammount) {

		if (CheckMoney (ammount)) {
			money -= ammount;

			UpdateMoneyGui ();
            return true;
		}
        return false;
	}
	public static void GetMoney(int ammount) {
		money += ammount;

		UpdateMoneyGui ();
	}

	static void UpdateMoneyGui() {
		moneyText.text = "$: " + money;
	}
    public static bool CheckMoney(int ammount) {

		if( money - ammount >= 0 ) {
			return true;
		} else {
			return false;
		}
	}	
}
