/*
 * Offers a continue in exchange for a rewarded video: Show stores the OK and cancel callbacks,
 * OnBtnOK plays the ad and counts completed views, and Close runs the cancel callback only if the
 * ad path has not cleared it.
 */
using UnityEngine;

using UnityEngine.UI;
using SoldeFen;

namespace fenteZo.Pizza
{
	public class ContinuePopup : BasePopup<ContinuePopup>, IBasePopup
	{
        public Button btnOk;

        public void Show(System.Action onOK, System.Action onCancel)
        {
            OnOK = onOK;
            OnCancel = onCancel;

            btnOk.interactable = true;

            base.Show();
        }

        public override void OnBtnOK()
        {
            // Disabled while the ad plays so repeated taps cannot start a second video; it is
            // re-enabled only when the ad fails.
            btnOk.interactable = false;
            AdMob.Instance.ShowVideo((bool success) => {
                if (success) {
                    UserData userData = UserData.Current;

                    // The running total decides which analytics events fire. Views 1 to 5, 10, 15
                    // and 20 are reported, so a sixth view sends nothing.
                    int cnt = ++userData.VideoAdCount;

                    if (cnt == 1) {
                        IgaworksManager.FirstTimeExperience(string.Format("AD_video_continue{0}", cnt), string.Empty);
                        IgaworksManager.Retention(string.Format("AD_video_continue{0}", cnt), string.Empty);
                    }
                    else if (cnt <= 5) {
                        IgaworksManager.Retention(string.Format("AD_video_continue{0}", cnt), string.Empty);
                    }
                    else if (cnt == 10) {
                        IgaworksManager.FirstTimeExperience(string.Format("AD_video_continue{0}over", cnt), string.Empty);
                        IgaworksManager.Retention(string.Format("AD_video_continue{0}", cnt), string.Empty);
                    }
                    else if (cnt == 15) {
                        IgaworksManager.Retention(string.Format("AD_video_continue{0}", cnt), string.Empty);
                    }
                    else if (cnt == 20) {
                        IgaworksManager.Retention(string.Format("AD_video_continue{0}over", cnt), string.Empty);
                    }

                    // Cleared so that a later Close finds no cancel action after a successful
                    // continue.
                    OnCancel = null;
                    base.OnBtnOK();
                }
                else {
                    btnOk.interactable = true;
                }
            });
        }

        public override void Close()
        {
            // The callback is detached before closing and invoked afterwards, so it runs at most
            // once per Show, after the base close.
            System.Action action = OnCancel;
            OnCancel = null;

            base.Close();

            if (action != null)
                action();
        }

    }
}
