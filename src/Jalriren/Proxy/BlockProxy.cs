/*
 * Posts a block of one player with a reason, then calls back once the server answers.
 */
using Jalriren.Core;
using Jalriren.Extensions;
using Jalriren.VO;
using LitJson;
using System;

namespace Jalriren.Proxy
{
    public class BlockProxy : BaseProxy
    {
        public BlockProxy()
        {

        }


        public void Block(int playerID, BlockVO.REASONS reason, Action callback)
        {
            //ブロック
            JsonData param = new JsonData();
            param["id"] = playerID;
            // The REASONS value is sent as its integer. The callback is invoked without a null
            // check, so callers must pass one.
            param["reason"] = (int)reason;
            loader.PostJSON("/api/blocks.json", param,
                delegate (JsonData json) { callback(); } );
        }
    }
}
