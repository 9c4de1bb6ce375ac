/*
 * Lets the player choose a new nickname: Show loads the current name, OnValueChanged trims the
 * input and caps it at ten characters, and OnBtnOK asks the server whether the name is taken
 * before saving it and reloading the ranking.
 */
using UnityEngine;

using UnityEngine.UI;

using SoldeFen;
using System;

namespace fenteZo.Pizza
{
	public class ChangeNamePopup : BasePopup<ChangeNamePopup>, IBasePopup 
	{
		const int MAX_LENGTH = 10;
		public InputField txtName;
		public Text txtCount;

		public GameObject txtNickname;

		TweenScale tweenScale;

		protected override void Awake()
		{
			base.Awake ();
			tweenScale = txtNickname.GetComponent<TweenScale> ();
		}

		public override void Show()
		{
			txtName.text = UserData.Current.Name;
			txtNickname.SetActive (false);

			base.Show ();
		}

		/// <summary>
		/// Trimming takes priority over truncation. For "  abcd" the length drops from 6 to 4, so
		/// only the trimmed text is written back and the counter is not updated on that call.
		/// </summary>
		public void OnValueChanged(string name)
		{
			int oldLen = name.Length;
			name = name.Trim ();

			if (oldLen != name.Length) {
				txtName.text = name;
			}
			else if (name.Length > MAX_LENGTH) {
				txtName.text = name.Substring (0, MAX_LENGTH);
			}
			else {
				txtCount.text = string.Format ("{0}/{1}", name.Length, MAX_LENGTH);
			}

			txtNickname.SetActive (false);

		}

		public override void OnBtnOK()
		{
			string name = txtName.text.Trim ();

			if (name.Length > 0) {
				pCheckNickname req = new pCheckNickname ();
				req.Nickname = name;

				txtNickname.SetActive (false);

				// A free name is saved everywhere and the popup closes. A taken name shows the
				// warning and restarts its scale tween from the beginning.
				UserController.CheckName (req, (pCheckNickname check) => {
					if (!check.Exists) {
						UserController.req.User.Name = name;
						UserData.Current.Name = name;

						UserController.ChangeName();

                        MainPanel.Instance.scroller.ReloadData();

						UserController.Update(UserController.req, (pBase res) => {
							UserController.req.RankingType = MainPanel.Instance.CurrentTab;
							UserController.GetRanking( UserController.req );
						});

						base.OnBtnOK ();
					}
					else {
						txtNickname.SetActive (true);
						tweenScale.Reset();
						tweenScale.Play();
					}
				});
			}
		}

    }

}
