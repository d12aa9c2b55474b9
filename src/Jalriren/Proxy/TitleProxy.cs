/*
 * Sets or clears the player's title with a POST. The local playerVO.title_code changes only in the
 * success callback, just before the caller's callback runs.
 */
using System;
using LitJson;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.Proxy
{
  public class TitleProxy:BaseProxy
  {
    public TitleProxy()
    {
    }

    public void Set (string titleCode ,Action callback)
    {
      JsonData param = new JsonData();
      param["title_code"] = titleCode;

      loader.PostJSON ("/api/titles/set_title.json", param, delegate(JsonData json) {
        App.core.playerVO.title_code = titleCode;
        callback ();
      });
    }

    public void Remove (Action callback)
    {
      loader.PostJSON ("/api/titles/remove_title.json", null, delegate(JsonData json) {
        // Removing a title stores an empty string, not null.
        App.core.playerVO.title_code = string.Empty;
        callback ();
      });
    }
  }
}
