/*
 * Shows the license page in a web view above a message box with agree and disagree buttons. Agree
 * sends the license agreement key to the application server, and the reply sets isAgreed, isFailed
 * and isFinish. Disagree finishes without any request. CreateNextSequence picks the next sequence
 * from the usage and the outcome, wrapping it in an error dialog when the server reply did not
 * confirm agreement. OnExit releases the web view and every widget.
 */
using System.Net;

using MJM;
using MJM.Sequence;
using MJM.SystemUI;
using MJM.Network;
using MJM.Network.Login;

using Sound;
using DraveBex;
using AEWidget;
using Regist;

using UnityEngine;

namespace Login
{
    internal class LicenseAgreementSequence : SequenceBase<LoginSequenceManager>
    {
        /// <summary>
        /// Title leads to registration data or a login request; LoginPannel returns to the login
        /// panel.
        /// </summary>
        public enum Usage
        {
            Title,
            LoginPannel,
        }
        private Usage usage;

        private AccountData accountData;
        private LoginData currentLoginPannelData;
        /// <summary>
        /// Set by either button path and again in OnExit.
        /// </summary>
        private bool isFinish;
        private bool isAgreed;
        /// <summary>
        /// Set only from the server reply; disagreeing never sets it.
        /// </summary>
        private bool isFailed;
        private string licenseAgreeKey;

        private WebView webView;

        private MessageBox baseBox;
        private TexturedTouchableRect viewBox;

        private Texture baseBoxTexture;

        private CommonButton agreeButton;
        private CommonButton disagreeButton;

        private EmptyBackButtonReaction backButtonReaction;

        /// <summary>
        /// Built from the application server URL each time it is read.
        /// </summary>
        public static string LICENSE_PAGE_URL
        {
            get { return MJM.Network.Settings.ApplicationServerURL + "info/and_lic"; }
        }

        private LicenseAgreementSequence(Usage usage, LoginSequenceManager parent, AccountData account_data, LoginData current_login_pannel_data, string license_agree_key)
            : base(parent)
        {
            isFinish = false;
            this.usage = usage;
            this.accountData = account_data;
            this.currentLoginPannelData = current_login_pannel_data;
            this.licenseAgreeKey = license_agree_key;
            this.backButtonReaction = new EmptyBackButtonReaction();
        }

        public override SequenceBase<LoginSequenceManager> CreateNextSequence()
        {
            SequenceBase<LoginSequenceManager> ret = null;

            if (this.usage == Usage.LoginPannel)
            {
                // The login panel is told whether agreement succeeded.
                var login = this.isAgreed;

                ret = new LoginPannelSequence(accountData, currentLoginPannelData, parent, login);
            }
            else
            {
                // Without agreement the title path goes to registration data loading; with it, the
                // login is requested.
                if (!this.isAgreed)
                {
                    ret = LoadRegistDataSequence.Create(parent);
                }
                else
                {
                    ret = RequestLoginSequence.Create(currentLoginPannelData, accountData, parent);
                }
            }

            if (isFailed)
            {
                // Wraps the chosen next sequence, so the error dialog is shown first and then that
                // sequence runs.
                ret = new MessageDialogSequence<LoginSequenceManager>("サーバーと通信できません。", ret, parent);
            }

            return ret;
        }

        public override bool IsFinish()
        {
            return isFinish;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // The web view is 640 units times the resolution scale wide, centred horizontally,
            // with its top at 5% and height 70% of the screen height.
            float base_scale = ScreenUtil.getResolutionScale();

            float VIEW_HIGHT = Screen.height * 0.72f;
            float VIEW_WIDTH = Screen.height * 0.7f;
            float VIEW_OFFSET = Screen.height * 0.05f;
            float viewWidth = 640 * base_scale;
            float viewX = Screen.width * 0.5f - viewWidth * 0.5f;
            float viewWidthHeight = VIEW_WIDTH;
            float viewY = VIEW_OFFSET;
            
            Rect viewPos = new Rect(viewX, viewY, viewWidth, viewWidthHeight);
            webView = new WebView(viewPos, LICENSE_PAGE_URL);

            this.baseBoxTexture = Resources.Load("Texture/GUI/WINDOW") as Texture;

            int fontSize = 24;
            string message = "プレイを開始するには利用規約に同意していただく必要がございます。";
            RectOffset marginRect = new RectOffset();
            marginRect.top = 35;
            marginRect.bottom = 0;
            marginRect.left = 20;
            marginRect.right = 20;

            // Drawn on the system screen with priority 200; buttons use 202 so they sit above it.
            baseBox = new MessageBox(message, fontSize, this.baseBoxTexture, AEScreens.System);
            baseBox.IsPassThrough = true;
            baseBox.Priority = 200;
            baseBox.Style.FontColor = Color.black;
            baseBox.MarginTop = marginRect.top;
            baseBox.MarginBottom = marginRect.bottom;
            baseBox.MarginLeft = marginRect.left;
            baseBox.MarginRight = marginRect.right;
            baseBox.transform.localPosition = new Vector3(Screen.width * 0.5f, -VIEW_HIGHT, 0);
            baseBox.transform.localScale *= base_scale;

            //BuildButton
            int fontSizeCommon = 40;
            Vector2 margin = new Vector2(25, 25);
            // First button row sits below the top margin, one line of text and 25 units.
            float y = -(baseBox.MarginTop + fontSize + margin.y) ;

            CommonButton agreeButton = new CommonButton(CommonButton.Color.Green, " 同意する ", fontSizeCommon, 0, AEScreens.System);
            agreeButton.OnDown.AddEventListener(
                delegate(object sender)
                {
                    SoundManager.requestSystemSE_StepOverScenes(SoundDefines.SYS_SE_TOUCH_DECIDE);
                    // Sends the agreement key; the reply arrives in onReceiveAgreementResponce,
                    // which finishes the sequence.
                    MJM.Network.ApplicationServerAPI.RequestLicenseAgreement(this.licenseAgreeKey, onReceiveAgreementResponce);
                });
            agreeButton.transform.parent = baseBox.transform;
            agreeButton.transform.localPosition = new Vector3(-agreeButton.Width * 3 / 4, y, 0);
            agreeButton.transform.localScale = Vector3.one;
            agreeButton.Priority = baseBox.Priority + 2;
            int leftAndRightMargin = 20;
            agreeButton.MarginRight = agreeButton.MarginLeft = leftAndRightMargin;
            this.agreeButton = agreeButton;

            CommonButton disagreeButton = new CommonButton(CommonButton.Color.Red, "同意しない" , fontSizeCommon, 0, AEScreens.System);
            disagreeButton.OnDown.AddEventListener(
                delegate(object sender)
                {
                    SoundManager.requestSystemSE_StepOverScenes(SoundDefines.SYS_SE_BUTTON_TYPE1);
                    // Declining finishes at once with isAgreed and isFailed both false.
                    this.close_web_view();
                    isFinish = true;
                });
            disagreeButton.transform.parent = baseBox.transform;
            disagreeButton.transform.localPosition = new Vector3(disagreeButton.Width * 3 / 4, y, 0);
            disagreeButton.transform.localScale = Vector3.one;
            disagreeButton.Priority = baseBox.Priority + 2;
            disagreeButton.MarginRight = disagreeButton.MarginLeft = leftAndRightMargin;
            this.disagreeButton = disagreeButton;

            // Bottom margin grows to fit the button row, which needs the button height measured
            // above.
            baseBox.MarginBottom += (int)( margin.y * 2 + agreeButton.Height) ;
            baseBox.transform.localPosition = new Vector3(Screen.width * 0.5f, 0, 0);
            // Top margin grows by the unused screen height in unscaled units, so the box fills the
            // screen and its text moves down.
            baseBox.MarginTop += (int)((Screen.height - baseBox.Height * base_scale) / base_scale);

            

            margin = new Vector2(25, 25);
            // The button row is placed again because the top margin changed after its first
            // placement.
            y = -(baseBox.MarginTop + fontSize + margin.y) ;           

            agreeButton.transform.localPosition = new Vector3(-agreeButton.Width * 3 / 4, y, 0);
            disagreeButton.transform.localPosition = new Vector3(disagreeButton.Width * 3 / 4, y, 0);
        }

        private void onReceiveAgreementResponce(bool success, HttpStatusCode statusCode, LicenseAgreementStatusCode licenseAgreementStatus)
        {
            // Any result other than a successful transport with an OK status counts as not agreed.
            this.isAgreed = false;

            if (success && licenseAgreementStatus == LicenseAgreementStatusCode.OK)
            {
                this.isAgreed = true;
            }

            close_web_view();
            isFinish = true;
            // Every reply that is not an agreement is treated as a failure, so CreateNextSequence
            // adds the error dialog.
            isFailed = !isAgreed;
        }

        private void close_web_view()
        {
            if (webView != null)
            {
                webView.Dispose();
                webView = null;
            }
        }

        public override void OnExit()
        {
            close_web_view();

            if (agreeButton != null)
            {
                agreeButton.Dispose();
                agreeButton = null;
            }
            if (disagreeButton != null)
            {
                disagreeButton.Dispose();
                disagreeButton = null;
            }
            if (baseBox != null)
            {
                baseBox.Dispose();
                baseBox = null;
            }
            if (viewBox != null)
            {
                viewBox.Dispose();
                viewBox = null;
            }
            baseBoxTexture = null;

            if (backButtonReaction != null)
            {
                backButtonReaction.Dispose();
                backButtonReaction = null;
            }

            base.OnExit();
            // Set after cleanup, so IsFinish stays true once the sequence has exited.
            isFinish = true;
        }

        public static SequenceBase<LoginSequenceManager> Create(Usage usage, LoginSequenceManager parent, AccountData account_data, LoginData current_login_pannel_data, string one_time_key, string license_agree_key)
        {
            return new LicenseAgreementSequence(usage, parent, account_data, current_login_pannel_data, license_agree_key);
        }
    }
}
