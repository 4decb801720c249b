/*
 * Base class for UI panels. It shows and hides a panel by toggling its GameObject, can hide it
 * after a delay through a coroutine, and logs with the object's name when logView is set. The
 * empty virtual lifecycle methods let subclasses override them and call base.
 */
using UnityEngine;
using System.Collections;

namespace Bomberman.UI
{
    public class BaseView : MonoBehaviour
    {
        public bool logView;

        /// <summary>
        /// True while Left Shift is held, read from Input each time the property is accessed.
        /// </summary>
        public bool LShift
        {
            get
            {
                return Input.GetKey(KeyCode.LeftShift);
            }
        }
        #region
        public virtual void Awake()
        {

        }
        public virtual void Start()
        {

        }

        public virtual void OnEnable()
        {

        }

        public virtual void OnDisable()
        {

        }

        public virtual void Update()
        {

        }
        #endregion

        public void Log(string message)
        {
            if (logView)
            {
                Debug.Log(transform.name + " -> " + message);
            }
        }

        /// <summary>
        /// Starts _HideByDelay by its name string, so the view deactivates after delayTime seconds.
        /// </summary>
        public void HideByDelay(float delayTime)
        {
            StartCoroutine("_HideByDelay", delayTime);
        }

        public virtual void ShowView()
        {
            gameObject.SetActive(true);
        }
        /// <summary>
        /// The message is ignored in this base version, and the view is simply shown.
        /// </summary>
        public virtual void ShowView(string message)
        {
            gameObject.SetActive(true);
        }

        public virtual void HideView()
        {
            gameObject.SetActive(false);
        }

        IEnumerator _HideByDelay(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            gameObject.SetActive(false);
        }

    }
}
