/*
 * Gives DialogBase its in and out animation names, get_dialog_in and get_dialog_out, and adds
 * nothing else.
 */
using UnityEngine;
using Jalriren.SceneController;
using Jalriren.VO;

public class GetTreasureDialog : DialogBase
{
    protected override string InAnimName
    {
        get { return "get_dialog_in"; }
    }

    protected override string OutAnimName
    {
        get { return "get_dialog_out"; }
    }
}
