using System;
using UnityEngine;
using Facebook.Unity;
using TwitterKit.Unity;

namespace Jalriren.Core
{
    /// <summary>
    /// The device's saved sign-in: the uuid and display id of the player, the portal token, and
    /// the Twitter and Facebook tokens, which are taken from the SDK's signed-in session when read
    /// while none is kept, and then kept (written with the next Save) until cleared. While
    /// isUseToken is off the Twitter and Facebook tokens read as null, so a login sends neither.
    /// Empty tokens read as null.
    /// </summary>
    public class LoginID : SavableSingleton<LoginID>
    {
        public string uuid = "";
        public string display_id = "";
        public bool isUseToken;
        public bool isAccountRecover;

        [SerializeField] private string _twitterToken = "";
        [SerializeField] private string _facebookToken = "";
        [SerializeField] private string _portalToken = "";
        [SerializeField] private long _lastSeenInformationAt;

        public string twitterToken
        {
            get
            {
                if (!isUseToken) return null;
                var session = Twitter.Session;
                if (string.IsNullOrEmpty(_twitterToken) && session != null && session.authToken != null)
                {
                    _twitterToken = session.authToken.token;
                }
                return string.IsNullOrEmpty(_twitterToken) ? null : _twitterToken;
            }
        }

        public string facebookToken
        {
            get
            {
                if (!isUseToken) return null;
                var accessToken = AccessToken.CurrentAccessToken;
                if (string.IsNullOrEmpty(_facebookToken) && FB.IsLoggedIn && accessToken != null)
                {
                    _facebookToken = accessToken.TokenString;
                }
                return string.IsNullOrEmpty(_facebookToken) ? null : _facebookToken;
            }
        }

        public string portalToken
        {
            get { return string.IsNullOrEmpty(_portalToken) ? null : _portalToken; }
            set { _portalToken = value; }
        }

        /// <summary>
        /// When the player last opened the news page; default(DateTime) if never.
        /// </summary>
        public DateTime lastSeenInformationAt
        {
            get { return new DateTime(_lastSeenInformationAt); }
        }

        public bool CanLoginTwitter()
        {
            return twitterToken != null;
        }

        public bool CanLoginFacebook()
        {
            return facebookToken != null;
        }

        public bool CanLoginPortal()
        {
            return portalToken != null;
        }

        public void SetUseTokenFlag(bool isUseToken)
        {
            this.isUseToken = isUseToken;
            Save();
        }

        public void SetAccountRecover(bool isAccountRecover)
        {
            this.isAccountRecover = isAccountRecover;
            Save();
        }

        public void ClearTwitterToken()
        {
            _twitterToken = "";
            Save();
        }

        public void ClearFacebookToken()
        {
            _facebookToken = "";
            Save();
        }

        public void ClearPortalToken()
        {
            _portalToken = "";
            Save();
        }

        public void TouchLastSeenInformationAt()
        {
            _lastSeenInformationAt = App.Now.Ticks;
            Save();
        }

        /// <summary>
        /// Forgets the player this device logs in as (uuid and display id); the tokens and flags
        /// stay, so a following login can find the account through a linked token.
        /// </summary>
        public void Reset()
        {
            uuid = "";
            display_id = "";
            Save();
        }
    }
}
