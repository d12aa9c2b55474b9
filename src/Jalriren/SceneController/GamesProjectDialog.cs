/*
 * Links the player's account to a web portal. The login button sends the two typed fields to the
 * user proxy. On success, the returned token is stored in LoginID and saved, and then the callback
 * from Initialize runs. The register and forgot buttons open portal pages whose base address
 * depends on whether the app is a development build. Initialize should run before login so that
 * completion can be reported.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;


namespace Jalriren.SceneController {

    public class GamesProjectDialog : DialogBase {

        #pragma warning disable 0649
        [SerializeField] private InputField _portalEmailInputField;
        [SerializeField] private InputField _portalPasswordInputField;
        #pragma warning restore 0649

        /// <summary>
        /// This is the base address for the current build type; the register and forgot addresses
        /// append their paths to it, so both follow the same switch.
        /// </summary>
        string portalUrl {
            get {
                if (App.Instance.IsDevelopmentBuild) {
                    return "https://staging.portal.example";
                }
                else {
                    return "https://portal.example";
                }
            }
        }
        string portalRegisterUrl {
            get {
                return portalUrl + "/goetiax/sign_up";
            }
        }
        string portalForgotUrl {
            get {
                return portalUrl + "/users/password/new";
            }
        }

        private System.Action _onComplete;

        /// <summary>
        /// Stores the callback that runs after a successful link; calling Initialize again replaces
        /// it.
        /// </summary>
        public void Initialize(System.Action onComplete){        
            _onComplete = onComplete;
        }

        public void OnClickLoginButton(){
            string portal_email = _portalEmailInputField.text;
            string portal_password = _portalPasswordInputField.text;
            // The token is saved before the callback runs, so the caller already sees it in
            // LoginID. No failure handler is passed.
            App.proxy.userProxy.SetPortalLink(portal_email, portal_password, (login_token) => {
                            LoginID.Instance.portalToken = login_token;
                            LoginID.Instance.Save();
                            _onComplete?.Invoke();
                        }, null);
        }

        public void OnClickRegisterButton(){
            Application.OpenURL(portalRegisterUrl);
        }

        public void OnClickForgotButton(){
            Application.OpenURL(portalForgotUrl);
        }

        protected override void Dispose(){
            // Cleared so a late login reply after disposal cannot run it; such a reply then
            // skips the call.
            _onComplete = null;
            base.Dispose();
        }
    }
}
