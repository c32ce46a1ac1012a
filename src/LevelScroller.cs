/*
 * Snaps a horizontal scroll list to one of the elements tagged ContentElement. Releasing the
 * pointer picks a target with getClosest. While the pointer is up, the content's x is then lerped
 * toward the negated x of that target.
 */
using UnityEngine;

public class LevelScroller : MonoBehaviour {

    public GameObject[] objects;
    GameObject target;
    GameObject content;

    int closestDist;
    Vector2 tempVector;

    bool stop;

    bool firstRun;

    void Awake() {
        objects = GameObject.FindGameObjectsWithTag("ContentElement");
        content = transform.GetChild(0).gameObject;
    }

    void Start() {
        stop = true;
        // `timeScale` is reset because the snap lerp uses scaled deltaTime.
        Time.timeScale = 1;
        getClosest();
    }

    void Update() {

        if (Input.GetMouseButtonUp(0)) {
            stop = true;
            getClosest();
        }

        if (!Input.GetMouseButton(0) && !stop) {
            LerpClosest();
        }
    }

    private void LerpClosest() {

        // The x moves a deltaTime * 3 fraction of the gap each frame; y is left unchanged.
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(Mathf.Lerp(content.GetComponent<RectTransform>().anchoredPosition.x, (-1)*target.GetComponent<RectTransform>().anchoredPosition.x, Time.deltaTime * 3), content.GetComponent<RectTransform>().anchoredPosition.y);
    }

    private void getClosest() {

        int distance = 0;

        GameObject closest = target;
        closestDist = -1;
       
        foreach (GameObject obj in objects) {

            // The distance compares the content offset with the negated element position,
            // truncated to an integer.
            distance = (int)Mathf.Abs((content.GetComponent<RectTransform>().anchoredPosition.x - ((-1) * obj.GetComponent<RectTransform>().anchoredPosition.x)));
            if (distance < closestDist || closestDist == -1) {
                // The first call accepts the nearest element. Later calls skip the current target
                // and anything 750 or more away, so they return the nearest other element within
                // 750, or keep the old target if there is none.
                if ((distance < 750 && target != obj) || !firstRun) {
                    closestDist = distance;
                    closest = obj;
                }
               
            }
        }

        target = closest;
        firstRun = true;
        stop = false;
    }
}
