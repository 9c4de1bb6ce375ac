/*
 * Runs the main menu screen. At startup it activates the Facebook SDK, signs in through
 * GPGSManager, registers or identifies the player with UserController, and requests a ranking that
 * an EnhancedScroller shows with this class as its delegate. Login, tab and sign-in handlers all
 * mutate the shared UserController.req in place, so the fields assigned just before each Update or
 * GetRanking call decide what is sent. A premium-play button is gated by a rewarded video and a
 * cooldown, and a TimeManager timer handler refreshes it. The remaining handlers start a normal
 * game through CloudPanel, share the app, toggle Google sign-in and buy ad removal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using SoldeFen;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Facebook.Unity;

namespace fenteZo.Pizza
{
    public class MainPanel : SSingleton<MainPanel>, IEnhancedScrollerDelegate
    {
        /// <summary>
        /// Cooldown added to UserData.Current.Score10Time, in the same units as the time value
        /// TimeManager passes to RefreshPlay10.
        /// </summary>
        const long SCORE_10_INTERVAL = 300;

        public Text txtHighScore;
        public GameObject txtNetwork;
        public UIRankingItem prefab;
        public EnhancedScroller scroller;
        public Toggle[] tabs;
        public GameObject imgGPGSX;
        public GameObject btnGPGS;
        public Toggle btnSound;

        public Text txtTimer;
        public Button btnScore10;
        /// <summary>
        /// Set while the rewarded video, and after a watched one the time sync, is pending so
        /// that RefreshPlay10 cannot re-enable the button or change the label in the meantime.
        /// </summary>
        bool waitScore10 = false;
        public Button btnNoAds;

        public GameObject imgCover;

        /// <summary>
        /// Awake hides imgApple[0] and imgApple[1], so imgApple needs at least two elements or
        /// Awake throws.
        /// </summary>
        public GameObject[] imgGoogle;
        public GameObject[] imgApple;

        /// <summary>
        /// Index into tabs of the ranking last requested, starting at 0; OnRankingHandler compares
        /// it with UserController.CurrentType.
        /// </summary>
        public int CurrentTab { get; private set; }

        void Awake()
        {
            // Sets the SSingleton instance field directly in Awake, before any Start method runs.
            _instance = this;

            // FB.Init completes asynchronously, so ActivateApp runs in its callback; an already
            // initialised SDK is activated at once.
            if (!FB.IsInitialized)
            {
                FB.Init(() =>
                {
                    FB.ActivateApp();
                });
            }
            else
            {
                FB.ActivateApp();
            }

            imgApple[0].SetActive(false);
            imgApple[1].SetActive(false);
        }

        void Start()
        {
            txtHighScore.text = UserData.Current.HighScore.ToString();
            // Keeps the device screen from dimming while the menu and game run.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            IgaworksManager.FirstTimeExperience("BI");
            IgaworksManager.Retention("BI");
            IgaworksManager.Promotion("pizzatopping");

            // The delegate must be set before ReloadData, which the login and ranking callbacks
            // below call.
            scroller.Delegate = this;

            // Ads stay suppressed during sign-in and are re-allowed here only when the login
            // succeeds.
            AdMob.Instance.DontShow = true;
            GPGSManager.Instance.Login((success) =>
            {
                if (success)
                {
                    // Only the default "Guest" name is replaced by the platform user name, so a
                    // stored name is kept.
                    if (UserData.Current.Name.Equals("Guest"))
                    {
                        UserData.Current.Name = Social.localUser.userName;
                    }
                    UserController.req.User.GoogleID = Social.localUser.id;
                    AdMob.Instance.DontShow = false;
                }

                imgGPGSX.SetActive(!success);

                // 최초에는 게스트로 가입
                UserController.req.User.Name = UserData.Current.Name;
                UserController.req.User.Score = 0;
                // An empty stored ID means no account yet: Update registers one, and its reply
                // supplies the name and high score that are copied locally and shown. Otherwise
                // the stored ID goes on the shared request so the ranking call identifies this
                // player.
                if (UserData.Current.ID.Length == 0)
                {
                    UserController.Update(UserController.req, (res) =>
                    {
                        UserData.Current.Name = res.User.Name;
                        UserData.Current.HighScore = (int)res.User.Score;
                        txtHighScore.text = UserData.Current.HighScore.ToString();
                        scroller.ReloadData();
                    });
                }
                else
                {
                    UserController.req.User.UserID = UserData.Current.ID;
                }
                // Issued straight after Update, without waiting for its reply.
                UserController.GetRanking(UserController.req, OnRankingHandler);
            });
            
            txtNetwork.SetActive(Application.internetReachability == NetworkReachability.NotReachable);

            Debug.Log(MovementEffects.Timing.Instance.deltaTime);

            // From here on, TimeManager calls RefreshPlay10 with a time value, which keeps the
            // premium-play label and button current.
            TimeManager.Instance.AddTimerHandler(RefreshPlay10);

            btnNoAds.gameObject.SetActive(UserData.Current.NoAds == false);

            // The toggle is on when sound is muted.
            btnSound.isOn = SoundManager.Instance.Mute;

            // The cover is hidden 0.1 seconds after Start.
            StartCoroutine(RemoveCover());
        }

        IEnumerator RemoveCover()
        {
            yield return new WaitForSeconds(0.1f);
            imgCover.SetActive(false);
        }


        public void OnBtnPlay()
        {
            // The first callback hides the menu and starts a normal game with 0 passed to
            // GamePanel; the second callback does nothing.
            CloudPanel.Instance.Show(
                () => {
                    Hide();
                    GamePanel.Instance.Show(0);
                },
                () => {
                    
                });
        }

        public void OnBtnPlay10()
        {
            // Disabling the button before the video stops a second tap from starting another ad
            // while one is pending.
            btnScore10.interactable = false;
            waitScore10 = true;

            AdMob.Instance.DontShow = true;
            AdMob.Instance.ShowVideo(success => {
                if (success)
                {
                    // Counted only for watched videos, and only some counts send events. For
                    // example, count 3 sends Retention "AD_video_score3", and count 10 sends
                    // FirstTimeExperience "AD_video_score10over" plus Retention
                    // "AD_video_score10". Counts 6 to 9, 11 to 14, 16 to 19 and above 20 send
                    // nothing.
                    int count = ++UserData.Current.VideoAdScore10Count;
                    if (count == 1)
                    {
                        IgaworksManager.FirstTimeExperience(string.Format("AD_video_score{0}", count));
                        IgaworksManager.Retention(string.Format("AD_video_score{0}", count));
                    }
                    else if (count <= 5)
                    {
                        IgaworksManager.Retention(string.Format("AD_video_score{0}", count));
                    }
                    else if (count == 10)
                    {
                        IgaworksManager.FirstTimeExperience("AD_video_score10over");
                        IgaworksManager.Retention(string.Format("AD_video_score{0}", count));
                    }
                    else if (count == 15)
                    {
                        IgaworksManager.Retention(string.Format("AD_video_score{0}", count));
                    }
                    else if (count == 20)
                    {
                        IgaworksManager.Retention("AD_video_score20over");
                    }

                    // The cooldown starts from the synced TimeManager.CurrentTime. Only after the
                    // sync is waitScore10 cleared and the button refreshed; the game itself starts
                    // below without waiting for the sync.
                    TimeManager.Instance.SyncTime(time => {
                        UserData.Current.Score10Time = TimeManager.CurrentTime;
                        waitScore10 = false;
                        RefreshPlay10(TimeManager.CurrentTime);
                    });

                    CloudPanel.Instance.Show(
                        () => {
                            Hide();
                            // 10 is passed to GamePanel, matching the label's promise of starting
                            // from 10 scores.
                            GamePanel.Instance.Show(10);
                        },
                        () => {

                        });
                }
                else
                {
                    // A video that did not succeed re-enables the button, and no cooldown is
                    // stamped.
                    btnScore10.interactable = true;
                    waitScore10 = false;
                }
            });
        }

        void RefreshPlay10(long time)
        {
            if (waitScore10) return;

            // Example: Score10Time 1000 and time 1120 give remain 180, so the countdown is shown
            // and the button stays disabled. At time 1300, remain is 0 and the video check
            // decides.
            long remain = UserData.Current.Score10Time + SCORE_10_INTERVAL - time;

            if (remain > 0)
            {
                txtTimer.text = string.Format("PREMIUM PLAY\n{0}", TimeManager.ToString(remain, TimeManager.TimeFormat.MS));
                btnScore10.interactable = false;
            }
            else if (AdMob.Instance.IsVideoLoaded)
            {
                // The button is enabled only here: the cooldown has passed and a video is loaded.
                txtTimer.text = "PREMIUM PLAY\n<size=26>WATCH A SHORT VIDEO AND</size>\n<size=26>START FROM 10 SCORES</size>";
                btnScore10.interactable = true;
            }
            else
            {
                txtTimer.text = "PREMIUM PLAY\n<size=26>SORRY</size>\n<size=26>NO VIDEO AVAILABLE</size>";
                btnScore10.interactable = false;
            }
        }

        public void Show()
        {
            // The label is refreshed on each show, so a high score changed while the panel was
            // hidden appears.
            txtHighScore.text = UserData.Current.HighScore.ToString();
            gameObject.SetActive(true);
        }

        void Hide()
        {
            gameObject.SetActive(false);
        }

        #region [Scroller]
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            // Row count follows UserController.Ranking, so ReloadData after that list changes
            // redraws the rows.
            return UserController.Ranking.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every ranking row has the same fixed height of 40.
            return 40f;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // Cells are recycled from the prefab, and the item gets only the data index.
            UIRankingItem view = this.scroller.GetCellView(prefab) as UIRankingItem;
            view.Init(dataIndex);
            return view;
        }
        #endregion
        public void OnBtnTab(Toggle tab)
        {
            // When offline, only the network warning is shown and no ranking is requested.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                txtNetwork.SetActive(false);
                for (int i = 0; i < tabs.Length; i++)
                {
                    if (tab == tabs[i])
                    {
                        // Only a tab that is now on acts, and re-selecting the current tab does
                        // not refetch.
                        if (tab.isOn)
                        {
                            SoundManager.Instance.Play("button");
                            if (CurrentTab != i)
                            {
                                // CurrentTab is updated with the request, so a reply whose type no
                                // longer matches the selected tab (see OnRankingHandler) does not
                                // reload the list.
                                scroller.ReloadData();
                                UserController.req.RankingType = i;
                                UserController.GetRanking(UserController.req, OnRankingHandler);
                                CurrentTab = i;
                            }
                        }
                        break;
                    }
                }
            }
            else
            {
                txtNetwork.SetActive(true);
            }
        }

        void OnRankingHandler(pBase res)
        {
            if (CurrentTab == UserController.CurrentType)
                scroller.ReloadData();
        }

        public void OnBtnShare()
        {
            // Ads are suppressed before the native share sheet opens.
            AdMob.Instance.DontShow = true;
            NativeShare.Instance.Share("SHOOT! PIZZA TOPPING", "SHOOT! SHOOT! SHOOT! Shoot the toppings to complete the pizza!\nhttp://share.example/pizzatopping", "Share via");
            // Share events fire for counts 1 to 5 and again at 10, which sends "Share10over" for
            // both events.
            int count = ++AppData.Share;
            if (count == 1)
            {
                IgaworksManager.FirstTimeExperience("Share1");
                IgaworksManager.Retention(string.Format("Share{0}", count));
            }
            else if (count <= 5)
            {
                IgaworksManager.Retention(string.Format("Share{0}", count));
            }
            else if (count == 10)
            {
                IgaworksManager.FirstTimeExperience("Share10over");
                IgaworksManager.Retention("Share10over");
            }
        }

        public void OnBtnTest()
        {
            // Shows an interstitial ad with argument 1.
            AdMob.Instance.ShowInterstitial(1);
        }

        public void OnBtnGPGS()
        {
            // Signing out resets local data and registers a fresh guest, with an empty ID and
            // GoogleID. The server reply then fills in the name and high score. The label and list
            // refresh at once with the reset data and again when the reply arrives.
            if (Social.localUser.authenticated)
            {
                GPGSManager.Instance.Logout();
                imgGPGSX.SetActive(true);
                UserDataManager.Reset();
                UserController.req.User.UserID = string.Empty;
                UserController.req.User.Name = "Guest";
                UserController.req.User.GoogleID = string.Empty;
                UserController.req.User.Score = 0;
                UserController.Update(UserController.req, (res) =>
                {
                    UserData.Current.Name = res.User.Name;
                    UserData.Current.HighScore = (int)res.User.Score;
                    txtHighScore.text = UserData.Current.HighScore.ToString();
                    scroller.ReloadData();
                });

                txtHighScore.text = UserData.Current.HighScore.ToString();
                scroller.ReloadData();
            }
            else
            {
                AdMob.Instance.DontShow = true;
                // On a successful login the local data is reset and the request carries the Google
                // ID without a user ID. Name is left as last assigned on the shared request. The
                // refresh at the end runs whether or not the login succeeded.
                GPGSManager.Instance.Login((success) =>
                {
                    AdMob.Instance.DontShow = false;
                    imgGPGSX.SetActive(!success);
                    if (success)
                    {
                        UserDataManager.Reset();
                        UserController.req.User.UserID = string.Empty;
                        UserController.req.User.GoogleID = Social.localUser.id;
                        UserController.req.User.Score = 0;
                        UserController.Update(UserController.req, (res) =>
                        {
                            UserData.Current.Name = res.User.Name;
                            UserData.Current.HighScore = (int)res.User.Score;
                            txtHighScore.text = UserData.Current.HighScore.ToString();
                            scroller.ReloadData();
                        });
                    }
                    txtHighScore.text = UserData.Current.HighScore.ToString();
                    scroller.ReloadData();
                });
            }
        }

        public void OnBtnNoAds()
        {
            AdMob.Instance.DontShow = true;
            // The callback passed to Buy hides the banner and the no-ads button; ads are
            // suppressed before the purchase starts.
            InAppPurchaseManager.Instance.Buy("pizza_no_ads", () => {
                AdMob.Instance.HideBanner();
                btnNoAds.gameObject.SetActive(false);
            });
        }
    }
}
