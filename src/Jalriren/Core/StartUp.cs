/*
 * Holds public static integer settings, a static App reference checked in the static constructor,
 * and a private helper that creates the Faye client through App.proxy.
 */
using UnityEngine;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.SceneController;

namespace Jalriren.Core
{
    public class StartUp
    {
        protected static App app;
        public static int field_id = 83;
        public static int field_x = 7;
        public static int field_y = 8;
        public static int matching_code = 2007;

        static StartUp()
        {
            if(app != null)
            {
                app = App.Instance;
            }

        }

        static void setUpFaye()
        {
            App.proxy.fayeProxy.CreateClient();
        }
    }
}
