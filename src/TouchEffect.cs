/*
 * Shows a pooled effect where the screen is touched or clicked. Start builds a container under the
 * canvas holding five effect instances. A new touch or left click takes the first inactive
 * instance, moves it there and activates it, and nothing is shown while all five are active.
 */
using UnityEngine;

public class TouchEffect : MonoBehaviour
{
    public Canvas canvas;

    public GameObject prefab;

    private GameObject[] _pool;

    private GameObject _container;

    void Start()
    {
        _container = new GameObject ();
        _container.transform.SetParent (canvas.transform, true);
        _container.transform.localScale = Vector3.one;

        _pool = new GameObject[5];

        for (int i = 0; i < 5; i++) {
            GameObject insObj = GameObject.Instantiate (prefab);
            insObj.transform.SetParent (_container.transform, false);
            _pool [i] = insObj;
        }

    }

    void Update()
    {
        if (Input.touchCount > 0) {
            Touch touch = Input.GetTouch (0);
            if (touch.phase == TouchPhase.Began) {
                Debug.Log ("TouchEffect");
                ClickEffect (Input.GetTouch(0).position);
                // Returning after a touch stops the same frame's mouse check from spawning a
                // second effect.
                return;
            }
        }

        if (Input.GetMouseButtonDown (0)) {
            ClickEffect (Input.mousePosition);
        }
    }

    private void ClickEffect(Vector2 position)
    {
        GameObject go = GetEffectFromPool ();


        if (go == null) {
            return;
        }

        // A large sibling index places the container last among its siblings, so the effects draw
        // over other canvas content.
        _container.transform.SetSiblingIndex (1001);

        go.transform.position = position;
        go.SetActive (true);
    }

    private GameObject GetEffectFromPool()
    {
        for (int i = 0; i < _pool.Length; i++) {
            GameObject go = _pool [i];

            if (!go.activeInHierarchy) {
                return go;
            }
        }

        return null;
    }
}
