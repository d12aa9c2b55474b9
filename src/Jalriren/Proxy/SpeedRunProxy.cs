/*
 * Fetches the speed-run list and turns each array element into a SpeedRunVO. The callback is
 * optional and runs only after every element is built. json2vo fills the plain fields, and the
 * optional keys are copied by hand.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;

namespace Jalriren.Proxy
{
  public class SpeedRunProxy:BaseProxy
  {
    public SpeedRunProxy()
    {
    }

    public void LoadSpeedRun(System.Action<List<SpeedRunVO>> callback = null)
    {
      loader.GetJSON ("/api/speed_runs.json", null, delegate(LitJson.JsonData json) {
        List<SpeedRunVO> speedRunVOs = BuildSpeedRunVOs(json);

        // A null callback is allowed; the list is then built and discarded.
        if(callback != null)
          callback(speedRunVOs);
      });
    }

    private List<SpeedRunVO> BuildSpeedRunVOs(JsonData json)
    {
      List<SpeedRunVO> speedRunVOs = new List<SpeedRunVO>();

      for (int i = 0; i < json.Count; i++) {
        speedRunVOs.Add (
          BuildSpeedRunVO(json [i])
        );
      }
      return speedRunVOs;
    }

    private SpeedRunVO BuildSpeedRunVO(JsonData json)
    {
      SpeedRunVO speedRunVO = new SpeedRunVO ();
      json2vo (speedRunVO, json);

      // Each key is optional; a missing key leaves that field as the new SpeedRunVO set it.
      if(json.Keys.Contains("beginning_at"))
        speedRunVO.beginning_at_str = (string)json["beginning_at"];

      if(json.Keys.Contains("end_at"))
        speedRunVO.end_at_str = (string)json["end_at"];

      if(json.Keys.Contains("current_mission"))
        speedRunVO.current_mission = BuildSpeedRunMissionMasterVO(json["current_mission"]);

      if(json.Keys.Contains("enemy_group_codes"))
      {
        // Codes are appended to the VO's existing list, each cast to int.
        for (int i = 0; i < json["enemy_group_codes"].Count; i++) {
          speedRunVO.enemy_group_codes.Add(
            (int)json["enemy_group_codes"][i]
          );
        }
      }

      return speedRunVO;
    }
  }
}
