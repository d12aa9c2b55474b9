/*
 * Holds the server endpoints and session values the client uses. Static properties build the site
 * and access-point URL from a domain chosen by whether the app is a development build. A lazily
 * created shared instance holds hosts and tokens filled in from server replies. SetConfigFrom
 * takes the API and asset hosts from the access-point reply, and SetConfig stores values from the
 * login reply. GetAccessPoint sends the access-point request through the game proxy with the
 * caller's callback.
 */
using Jalriren.VO;
using System;
using UnityEngine;

namespace Jalriren.Core
{
    public class ServerConfig
    {
        private static ServerConfig _instance;

        /// <summary>
        /// Evaluated on each read, so the domain follows App.Instance.IsDevelopmentBuild at that
        /// moment.
        /// </summary>
        private static string Domain {
            get {
                if(App.Instance.IsDevelopmentBuild)
                {
                    return "staging.game-service.example";
                }
                return "game-service.example";
            }
        }
        
        public static string SITE_URL {
            get {
                return "https://" + Domain;
            }
        }
        
        public static string ACCESS_POINT_URL {
            get {
                return SITE_URL;
            }
        }

        /// <summary>
        /// Created on first read and stored, so all callers share one set of hosts and tokens.
        /// </summary>
        public static ServerConfig Instance
        {
            get
            {
                var ins = _instance ?? new ServerConfig();
                _instance = ins;
                return ins;
            }
        }

        /// <summary>
        /// サイトホスト
        /// </summary>
        public string siteHost
        {
            get{return SITE_URL;}
        }

        /// <summary>
        /// CDNホスト
        /// </summary>
        public string cdnHost
        {
            // Uses the same domain choice as SITE_URL, so development builds also get the staging
            // CDN host.
            get { return "https://s3." + Domain; }
        }

        public string fayeHost
        {
            get;
            private set;
        }

        public string assetsVersion
        {
            get ;
            private set ;
        }

        public string authenticityToken
        {
            get;
            private set;
        }

        public string time
        {
            get;
            private set;
        }

        public float realtimeSinceStartup
        {
            get;
            private set;
        }
        

        public string apiHost
        {
            get;
            set;
        }
        public string assetBundleHost
        {
            get;
            private set;
        }


        public void SetConfig(LoginResultVO loginResultVO)
        {
            fayeHost = loginResultVO.faye_url;
            assetsVersion = loginResultVO.assets_version;
            authenticityToken = loginResultVO.authenticity_token;
            // An empty or missing client_id keeps the loader's existing value.
            if (!String.IsNullOrEmpty(loginResultVO.client_id))
            {
                App.loader.client_id = loginResultVO.client_id;
            }
        }
        
        public void SetConfigFrom(AccessPointVO accessPointVO)
        {
            // A reply without api_host leaves both hosts unchanged, even when asset_host is set.
            // The badge record is created on first use and updated on every call.
            if (accessPointVO.api_host != null) {
                apiHost = accessPointVO.api_host;
                assetBundleHost = accessPointVO.asset_host;
            }
            App.core.badgeVO = App.core.badgeVO ?? new BadgeVO();
            App.core.badgeVO.UpdateInformation(accessPointVO.lastUpdatedInformationAt);
            Debug.unityLogger.Log("game server:" + ServerConfig.Instance.apiHost);
        }

        public void SetConfigFromDebugInput(String hostAndPort)
        {
            apiHost = hostAndPort;
            // The asset host is made by replacing every occurrence of "api" in the input, so an
            // input like api-host:3000 gives asset-host:3000. An input without that text makes
            // both hosts the same.
            assetBundleHost = hostAndPort.Replace("api", "asset");
            Debug.unityLogger.Log("[Debug servers] apiHost: " + ServerConfig.Instance.apiHost + ", assetBundleHost: " + assetBundleHost);
        }

        public void SetServerTime(string value)
        {
            time = value;
            // Records Time.realtimeSinceStartup at the moment the server time is set, pairing the
            // two readings.
            realtimeSinceStartup = Time.realtimeSinceStartup;
        }

        public void GetAccessPoint(string version, string buildNum, Action<string> callback)
        {
            App.proxy.gameProxy.GetAccessPoint(ServerConfig.ACCESS_POINT_URL, version, buildNum, callback);
        }
    }
}
