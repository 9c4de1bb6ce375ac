/*
 * Cancel returns the game to the main screen before the popup itself closes.
 */
using UnityEngine;

using SoldeFen;

namespace fenteZo.Pizza
{
    public class PausePopup : BasePopup<PausePopup>, IBasePopup 
    {

        public override void OnBtnCancel()
        {
            GamePanel.Instance.OnBtnMain();

            base.OnBtnCancel();
        }
	}
}
