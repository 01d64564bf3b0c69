using UnityEngine;

namespace UIFrame
{
    /// <summary>
    /// A window: Init shows it and Hide hides it. Freeze and UnFreeze tell it that another window has
    /// opened over it or has gone.
    /// </summary>
    public class BaseUI : MonoBehaviour
    {
        public GameObject bgMask;

        public virtual void Init()
        {
            NGUITools.SetActive(gameObject, true);
        }

        public virtual void Hide()
        {
            NGUITools.SetActive(gameObject, false);
        }

        public virtual void Freeze()
        {
        }

        public virtual void UnFreeze()
        {
        }
    }
}
