/*
 * Fetches one event by code and stores it on the player. The first entry with the same event_code
 * is removed, and the new EventVO is appended to the end of the list. The optional callback then
 * receives the new VO.
 */
using Jalriren.Core;
using Jalriren.VO;
using LitJson;
using System;
using System.Linq;

namespace Jalriren.Proxy
{
    public class EventProxy : BaseProxy
    {
        public EventProxy()
        {

        }

        public void Load(int code, Action<EventVO> callback)
        {
            loader.GetJSON("/api/events/" + code + ".json", null,
    delegate (JsonData json)
    {
        EventVO eventVO = new EventVO();
        json2vo(eventVO, json);

        EventVO existEventVO = App.core.playerVO.events.FirstOrDefault(a => a.event_code == eventVO.event_code);
        if (existEventVO != null)
        {
            App.core.playerVO.events.Remove(existEventVO);
        }

        App.core.playerVO.events.Add(eventVO);

        if (callback != null) { callback(eventVO); }
    }, null, null, AppLoader.MODAL_TYPE.TIPS);
        }
    }
}
