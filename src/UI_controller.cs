/*
 * Fades UI objects in or out over a given number of seconds by stepping a CanvasGroup's alpha once
 * per frame inside coroutines. The public methods only start a coroutine, so they return at once
 * while the fade runs over later frames. color_a ends a fade-out by deactivating the object and
 * keeps count of its running fades; color_a_destroy ends it by destroying the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_controller : MonoBehaviour
{
    [SerializeField]
    private GameObject _test;
    /// <summary>
    /// Goes up by one when a color_a coroutine starts and down by one when it ends, so it is zero
    /// only while none of them is running.
    /// </summary>
    public int is_play_animator;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Color_a(GameObject _gameobject, int direction, float time)
    {
        StartCoroutine(color_a(_gameobject, direction, time));
    }
    IEnumerator color_a(GameObject _gameobject, int direction, float time) //direction为0变淡入至不见，direction为1变可见
    {
        is_play_animator += 1;
        CanvasGroup _canvasgroup = _gameobject.GetComponent<CanvasGroup>();
        if (direction == 0)
        {
            _canvasgroup.alpha = 1;
            float _time = 0.0f;
            // Mathf.Lerp clamps its factor to 0..1, so the frame that passes time sets alpha to
            // exactly 0. For example, with time 0.5 and 0.02 s frames, alpha goes 0.96, 0.92 and
            // so on, reaching 0 after 25 frames. With time 0, 0/0 is NaN, so the loop is skipped.
            while (_time / time < 1)
            {
                _time = _time + Time.deltaTime;
                _canvasgroup.alpha = Mathf.Lerp(1.0f, 0.0f, _time / time);
                yield return null;
            }
            _gameobject.SetActive(false);
        }
        else if (direction == 1)
        {
            _gameobject.SetActive(true);
            _canvasgroup.alpha = 0.0f;
            float _time = 0.0f;
            while (_time / time < 1)
            {
                _time = _time + Time.deltaTime;
                _canvasgroup.alpha = Mathf.Lerp(0.0f, 1.0f, _time / time);
                yield return null;
            }
        }
        else
        {
            Debug.Log("参数错误");
        }
        is_play_animator-=1;
    }

    public void Color_a_destroy(GameObject _gameobject, int direction, float time)
    {
        StartCoroutine(color_a_destroy(_gameobject, direction, time));
    }
    IEnumerator color_a_destroy(GameObject _gameobject, int direction, float time) //direction为0变淡入至不见，direction为1变可见
    {
        CanvasGroup _canvasgroup = _gameobject.GetComponent<CanvasGroup>();
        if (direction == 0)
        {
            _canvasgroup.alpha = 1;
            float _time = 0.0f;
            while (_time / time < 1)
            {
                _time = _time + Time.deltaTime;
                _canvasgroup.alpha = Mathf.Lerp(1.0f, 0.0f, _time / time);
                yield return null;
            }
            // The object is destroyed rather than deactivated, so it cannot be faded back in.
            Destroy(_gameobject);
        }
        else if (direction == 1)
        {
            _gameobject.SetActive(true);
            _canvasgroup.alpha = 0.0f;
            float _time = 0.0f;
            while (_time / time < 1)
            {
                _time = _time + Time.deltaTime;
                _canvasgroup.alpha = Mathf.Lerp(0.0f, 1.0f, _time / time);
                yield return null;
            }
        }
        else
        {
            Debug.Log("参数错误");
        }
    }
}
