using UnityEngine;
using Jalriren.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// プリセットリスト内パーツクラス
/// </summary>
public class PresetListItem : MonoBehaviour
{
    /// <summary>
    /// プリセット名テキスト
    /// </summary>
    [SerializeField] Text _presetName;

    /// <summary>
    /// プリセット実行ボタン
    /// </summary>
    [SerializeField] MyButton _presetExecButton;

    /// <summary>
    /// プリセット名変更ボタン
    /// </summary>
    [SerializeField] MyButton _presetRenameButton;

    /// <summary>
    /// プリセット削除ボタン
    /// </summary>
    [SerializeField] MyButton _presetDeleteButton;

    /// <summary>
    /// プリセットサーチ番号
    /// </summary>
    private int targetNum;

    /// <summary>
    /// プリセット名セット、名前なしならデフォルトネーム()
    /// </summary>
    public string SetPresetName
    {
        set
        {
            // Only the exact empty string falls back to a default; null is shown as is.
            string names = value;
            if (names == string.Empty)
            {
                // The default uses the 0-based target number, so it must be set before the name.
                names = "プリセット:" + targetNum;
            }

            _presetName.text = names;
        }
    }

    /// <summary>
    /// プリセット実行ボタン参照
    /// </summary>
    public MyButton GetExecButton
    {
        get { return _presetExecButton; }
    }

    /// <summary>
    /// プリセット名変更ボタン参照
    /// </summary>
    public MyButton GetRenameButton
    {
        get { return _presetRenameButton; }
    }

    /// <summary>
    /// プリセット削除ボタン参照
    /// </summary>
    public MyButton GetDeleteButton
    {
        get { return _presetDeleteButton; }
    }

    /// <summary>
    /// 表すプリセットタグ番号のセット
    /// </summary>
    public int SetTargetNum { set { targetNum = value; } }
}
