/*
 * Drives a speech balloon. Initialize fills in the speaker name and docks the name panel and the
 * balloon panel under Left, Center or Right anchors that it finds by name; the tween methods then
 * animate the balloon. Each tween is built paused at its start and replayed with goToAndPlay. Its
 * callbacks record the playing tween in _currentTween and step the mode property through its
 * Start, running and Finish states. Every public animation call first completes any tracked tween,
 * so a new animation does not overlap one still in progress.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    /// <summary>
    /// 発言者名と吹出しパネル
    /// </summary>
    public class Speaker : MonoBehaviour
    {
        /// <summary>
        /// 更新モード
        /// </summary>
        /// <value>更新モード</value>
        public enum Mode
        {
            None,
            /// <summary>
            /// フェードイン：開始
            /// </summary>
            FadeInStart,
            /// <summary>
            /// フェードイン：実施中
            /// </summary>
            FadingIn,
            /// <summary>
            /// フェードイン：終了
            /// </summary>
            FadeInFinish,
            /// <summary>
            /// 改行キャット移動：開始
            /// </summary>
            NewLineMoveStart,
            /// <summary>
            /// 改行キャット移動：実施中
            /// </summary>
            NewLineMove,
            /// <summary>
            /// 改行キャット移動：終了
            /// </summary>
            NewLineMoveFinish,
        }
        /// <summary>
        /// フェード時間
        /// </summary>
        private const float FADE_DURATION = 0.2f;
        /// <summary>
        /// 改行アニメーション時間
        /// </summary>
        private const float NEW_LINE_DURATION = 0.5f;
        /// <summary>
        /// 改行アニメーション時間（高速）
        /// </summary>
        private const float NEW_LINE_HIGH_SPEED_DURATION = 0.1f;
        /// <summary>
        /// 更新モード
        /// </summary>
        private Mode _mode = Mode.None;
        public Mode mode
        {
            get
            {
                return _mode;
            }
            private set
            {
                // Logs only real transitions, so the onUpdate callbacks that set the same mode on
                // every frame do not flood the log.
                if (_mode != value)
                {
                    Debug.Log(_mode.ToString() + " -> " + value.ToString());
                }
                _mode = value;
            }
        }
        /// <summary>
        /// 改行回数
        /// </summary>
        private int _newLineCount = 0;

        /// <summary>
        /// Counts how many new-line tweens have started; it is raised in the tween's onBegin
        /// callback and is never reset in this class.
        /// </summary>
        public int newLineCount
        {
            get
            {
                return _newLineCount;
            }
            private set
            {
                _newLineCount = value;
            }
        }
        /// <summary>
        /// 投稿キャラクターの情報
        /// </summary>
        [SerializeField]
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// The balloon panel: Initialize reparents it under a SerifPanel anchor, and it is the
        /// target of the new-line tween.
        /// </summary>
        [SerializeField]
        private GameObject _serifPanelGO;
        /// <summary>
        /// The name plate: it is hidden when the speaker name is null and otherwise moved under a
        /// Left, Center or Right anchor.
        /// </summary>
        [SerializeField]
        private GameObject _speakerPanelGO;

        private string _speakerName = null;
        /// <summary>
        /// Set by Initialize. A value of 1, 2 or 3 picks the left, center or right anchors; any
        /// other value leaves both panels under their current parents.
        /// </summary>
        private int _position_type = 0;

        /// <summary>
        /// フェードインのトゥイーン
        /// </summary>
        private GoTween _fadeInTween;
        /// <summary>
        /// 改行のトゥイーン
        /// </summary>
        private GoTween _newLineTween;
        /// <summary>
        /// 改行（高速）のトゥイーン
        /// </summary>
        private GoTween _newLineHighSpeedTween;
        /// <summary>
        /// 再生中のトゥイーン
        /// </summary>
        private GoTween _currentTween;

        /// <summary>
        /// Unity calls this in the editor when the component is added or reset; it fills the
        /// serialized references from this object and its children, looked up by name.
        /// </summary>
        void Reset()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _serifPanelGO = this.FindDeep("SerifPanel");
            _speakerPanelGO = this.FindDeep("SpeakerPanel");
        }

        /// <summary>
        /// Only the fade-in tween is built here, paused at its start, so nothing plays until FadeIn
        /// is called.
        /// </summary>
        void Awake()
        {
            _fadeInTween = CreateSerifPanelFadeInTween();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="speakerName">発言者名</param>
        /// <param name="position_type">表示位置</param>
        public void Initialize(string speakerName,int position_type)
        {
            // Makes the CanvasGroup fully opaque before the panels are placed.
            _canvasGroup.alpha = 1;
            
            _speakerName = speakerName;
            _position_type = position_type;

            // Both helpers read the fields assigned just above, so they must run after those
            // assignments.
            initSpeakerName();
            initSefitPanel();
        }

        /// <summary>
        /// 発言者名の初期化
        /// </summary>
        private void initSpeakerName()
        {
            // A null name hides the name plate and skips positioning it.
            if (_speakerName == null)
            {
                _speakerPanelGO.gameObject.SetActive(false);
            } else{
                setSpeakerName(_speakerName);

                // Anchors are looked up by name under the CanvasGroup on every call; a position
                // outside 1 to 3 leaves the plate where it is.
                switch (_position_type)
                {
                    case 1:
                        setSpeakerPanelPosition(_canvasGroup.FindDeep("Left").transform);
                        break;
                    case 2:
                        setSpeakerPanelPosition(_canvasGroup.FindDeep("Center").transform);
                        break;
                    case 3:
                        setSpeakerPanelPosition(_canvasGroup.FindDeep("Right").transform);
                        break;
                }
            }
        }

        private void initSefitPanel()
        {
            // Uses the same 1/2/3 mapping as the name plate, with the SerifPanelLeft,
            // SerifPanelCenter and SerifPanelRight anchors.
            switch (_position_type)
            {
                case 1:
                    setSefitPanelPosition(_canvasGroup.FindDeep("SerifPanelLeft").transform);
                    break;
                case 2:
                    setSefitPanelPosition(_canvasGroup.FindDeep("SerifPanelCenter").transform);
                    break;
                case 3:
                    setSefitPanelPosition(_canvasGroup.FindDeep("SerifPanelRight").transform);
                    break;
            }
        }

        /// <summary>
        /// 発言者名のテキストを設定する。
        /// </summary>
        private void setSpeakerName(string name){
            // Passing true includes inactive children, so the text is set even while the plate is
            // hidden; only the first Text found is written.
            _canvasGroup.FindDeep("SpeakerNameText").GetComponentsInChildren<Text>(true)[0].text = name;
        }

		/// <summary>
		/// 発言者名のパネル表示位置を変更する。
		/// </summary>
        public void setSpeakerPanelPosition(Transform transform){
            // With worldPositionStays set to false, the panel keeps its local position, rotation
            // and scale under the new anchor; it is then made visible.
            _speakerPanelGO.transform.SetParent(transform, false);
            _speakerPanelGO.gameObject.SetActive(true);
        }

		/// <summary>
		/// 吹出しパネルの表示位置を変更する。
		/// </summary>
        public void setSefitPanelPosition(Transform transform)
        {
            // Reparents the balloon the same way as the name plate, keeping its local values under
            // the new anchor, and then activates it.
            _serifPanelGO.transform.SetParent(transform, false);
            _serifPanelGO.gameObject.SetActive(true);
        }

        /// <summary>
        /// フェードインのトゥイーンを作成
        /// </summary>
        /// <returns>フェードインのトゥイーン</returns>
        private GoTween CreateSerifPanelFadeInTween()
        {
            // The target is the CanvasGroup's own transform, so the whole speaker UI is scaled,
            // not only the balloon panel.
            RectTransform _serifPanelRect = _canvasGroup.transform as RectTransform;

            var config = new GoTweenConfig();
            config.setEaseType(GoEaseType.Linear);
            // Go.from animates from this value to the current scale, so the UI grows from 0.4 on x
            // and y to its own scale over FADE_DURATION, which is 0.2 seconds.
            config.addTweenProperty(new Vector3TweenProperty("localScale", new Vector3(0.4f, 0.4f, 1.0f)));
            config.onBegin((_tween) =>
            {
                // Registers the playing tween so that FinishCurrentAnimation can complete it;
                // onComplete clears the reference again.
                _currentTween = _fadeInTween;
                mode = Mode.FadeInStart;
            });
            config.onUpdate((_tween) =>
            {
                mode = Mode.FadingIn;
            });
            config.onComplete((_tween) =>
            {
                _currentTween = null;
                mode = Mode.FadeInFinish;
            });

            GoTween tween = Go.from(_serifPanelRect, FADE_DURATION, config);
            // Auto-remove is off so the completed fade-in stays registered with GoKit and can be
            // replayed later.
            tween.autoRemoveOnComplete = false;
            // Seeking to 0 and pausing leaves the tween parked at its start until FadeIn replays
            // it.
            tween.goTo(0f);
            tween.pause();

            return tween;
        }
        /// <summary>
        /// 改行キャットのトゥイーンを作成
        /// </summary>
        /// <returns>改行のトゥイーン</returns>
        private GoTween CreateNewLineTween(bool isHighSpeed = false)
        {
            var config = new GoTweenConfig();
            config.setEaseType(GoEaseType.CubicOut);
            config.onBegin((_tween) =>
            {
                _currentTween = _newLineTween;
                mode = Mode.NewLineMoveStart;
                // 改行をカウント
                newLineCount++;
            });
            config.onUpdate((_tween) =>
            {
                mode = Mode.NewLineMove;
            });
            config.onComplete((_tween) =>
            {
                _currentTween = null;
                mode = Mode.NewLineMoveFinish;
            });

            // The start size and position are read when the tween is built, so its targets are
            // fixed: 30 units taller and 15 units lower than the panel was at that moment.
            var oldSize = _serifPanelGO.GetComponent<RectTransform>().sizeDelta;

            config.vector2Prop("sizeDelta", new Vector2(oldSize.x, oldSize.y + 30));

            var rt = _serifPanelGO.GetComponent<RectTransform>();

            // Moving down by half the added height keeps the top edge in place when the pivot is
            // centered; for example, a height of 100 at y 0 becomes a height of 130 at y -15.
            config.localPosition(new Vector3(rt.localPosition.x, rt.localPosition.y - 15, rt.localPosition.z));


            // Normal speed takes 0.5 seconds; high speed takes NEW_LINE_HIGH_SPEED_DURATION, which
            // is 0.1 seconds.
            float duration = 0.5f;
            if (isHighSpeed)
            {
                duration = NEW_LINE_HIGH_SPEED_DURATION;
            }

            GoTween tween = Go.to(rt, duration, config);
            tween.goTo(0f);
            tween.pause();


            return tween;
        }

        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            switch (mode)
            {
                case Mode.FadeInStart:
                    break;
                case Mode.FadingIn:
                    break;
                case Mode.FadeInFinish:
                    break;
                case Mode.NewLineMoveStart:
                    break;
                case Mode.NewLineMove:
                    break;
                case Mode.NewLineMoveFinish:
                    break;
            }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public void Dispose()
        {
            // Each tween is returned to its start and paused rather than destroyed; clearing the
            // current-tween reference means FinishCurrentAnimation then has nothing to complete.
            _fadeInTween.goTo(0f);
            _fadeInTween.pause();
            _newLineTween.goTo(0f);
            _newLineTween.pause();
            _newLineHighSpeedTween.goTo(0f);
            _newLineHighSpeedTween.pause();
            _currentTween = null;
        }

        /// <summary>
        /// 吹出しテキストのUI要素を返す
        /// </summary>
        public Text getSerifText(){
            // Returns the first Text under the SerifText child, including inactive ones.
            return _serifPanelGO.FindDeep("SerifText").GetComponentsInChildren<Text>(true)[0];
        }

        /// <summary>
        /// フェードイン
        /// </summary>
        public void FadeIn()
        {
            // The tracked tween is completed first, so the fade-in never starts while another
            // tracked animation is still part of the way through.
            FinishCurrentAnimation();
            _fadeInTween.goToAndPlay(0f);
        }
        /// <summary>
        /// 改行キャットの移動
        /// </summary>
        public void NewLineTween()
        {
            FinishCurrentAnimation();
            // Restarts the prebuilt tween from time 0, using the targets that were captured when
            // it was built.
            _newLineTween.goToAndPlay(0f);
        }
        /// <summary>
        /// 改行キャットの移動を高速移動
        /// </summary>
        public void NewLineHighSpeedTween()
        {
            FinishCurrentAnimation();
            // Works the same way as NewLineTween, but uses the tween built with the 0.1-second
            // duration.
            _newLineHighSpeedTween.goToAndPlay(0f);

        }
        /// <summary>
        /// 現在のアニメーションを終わらせる
        /// </summary>
        public void FinishCurrentAnimation()
        {
            // Does nothing when no tracked tween is playing; otherwise complete() jumps that tween
            // to its end.
            if (_currentTween != null)
            {
                Debug.Log("FinishCurrentAnimation");
                _currentTween.complete();
            }
        }
    }
}
