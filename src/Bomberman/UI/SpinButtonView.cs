/*
 * Enables and disables only through BaseView, adding no behaviour of its own.
 */
using UnityEngine;
namespace Bomberman.UI
{
    public class SpinButtonView : BaseView
    {
        public override void OnEnable()
        {
            base.OnEnable();

        }

        public override void OnDisable()
        {
            base.OnDisable();
        }
    }
}
