using System;
using UnityEngine;
using Scenes;
using Jalriren.SceneController;
using UnityEngine.UI;

/// <summary>
/// プリセット名変更ダイアログクラス
/// </summary>
public class PresetNameChangeDialog : Jalriren.SceneController.DialogBase
{
    /// <summary>
    /// 名前変更用の文字列
    /// </summary>
    [SerializeField] InputField _inputField;

    /// <summary>
    /// プリセット変更用デリゲート
    /// </summary>
    private Action<string> _callback;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="callback">プリセット変更用デリゲート</param>
    /// <param name="startname">ネーム変更画面に表示されるプリセット名</param>
    public void Initialize(Action<string> callback, string startname)
    {
        _callback = callback;
        _inputField.text = startname;
    }

    /// <summary>
    /// 決定ボタン
    /// </summary>
    public void OnClickSubmitButton()
    {
        // Passes the text unchanged, so an empty name is saved and shown with the row's default.
        _callback(_inputField.text);
        Close();
    }

    /// <summary>
    /// キャンセルボタン
    /// </summary>
    public void OnClickCancelButton()
    {
        Close();
    }
}
