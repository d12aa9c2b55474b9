/*
 * Shows a paged login bonus calendar with seven days per page. Initialize works out today's item
 * index and its page from the bonus day, fills that page, builds page icons and animates the stamp
 * on today's slot. When the stamp animation ends, a result window opens and the next, previous and
 * close buttons start to respond. Paging refills the same seven slot objects through SetData and
 * relights the icons, and Dispose destroys the icons it created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Scenes.Home;
using Scenes.Shared;


namespace Jalriren.SceneController {
    public class LimitedLoginBonusScreen : ScreenBase {

        #pragma warning disable 0649
        [SerializeField] private RawImage _bgImage;
        [SerializeField] private GameObject _pageInfoGO;
        [SerializeField] private GameObject _pageIconsGO;
        [SerializeField] private GameObject[] _bonusListGO;
        [SerializeField] private GameObject _loginBonusResultWindowPrefab;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Transform _stampAnimationArea;
        [SerializeField] private GameObject _pageIconPrefab;
        [SerializeField] private Sprite _buttonUpTexture;
        [SerializeField] private Sprite _buttonDownTexture;
        #pragma warning restore 0649

        private LoginBonusVO _loginBonusVO;
        private System.Action _onClickClose; 

        /// <summary>
        /// Zero-based index of today's bonus item in master.items; for example, day 10 gives 9.
        /// </summary>
        private int _getBonusDay;

        private int _currentPage;
        private int _maxPageNum;

        private const int WEEK_DAYS = 7;

        /// <summary>
        /// Stays false until the stamp animation chain completes; every button handler returns
        /// early while it is false.
        /// </summary>
        private bool _animationEnd;

        private List<Image> _createdIcons;

        public void Initialize(LoginBonusVO limitedLoginBonusVO, System.Action onClickClose, Texture2D bgTexture) {

            _loginBonusVO = limitedLoginBonusVO;
            // Marks the passed VO as no longer receivable; this changes the caller's object.
            _loginBonusVO.canReceive = false;
        
            _onClickClose = onClickClose;

            _getBonusDay = _loginBonusVO.day - 1;

            // Pages hold 7 days, e.g. _getBonusDay 6 gives page 1 and 7 gives page 2.
            _currentPage = _getBonusDay / WEEK_DAYS + 1;
            // Pages hold 7 items, e.g. 14 items give 2 pages and 15 give 3.
            _maxPageNum = (_loginBonusVO.master.items.Count + WEEK_DAYS - 1) / WEEK_DAYS;

            _createdIcons = new List<Image>();

            _bgImage.texture = bgTexture;

            SetData();
            SetPageInfo();

            // Slot for today on the shown page, e.g. _getBonusDay 9 gives 9 % 7 = 2, the
            // third slot.
            int targetIndex = _getBonusDay % (WEEK_DAYS);
            // Uses the slot on the page chosen above. Paging is blocked until the animation ends,
            // so this slot still shows today's item when the stamp lands.
            StartStampAnimation(_bonusListGO[targetIndex]);
        }

        private void SetData() {
            // First item index of the current page; for example, page 2 starts at 7, so slots 0 to
            // 6 receive items 7 to 13.
            int startDay = (WEEK_DAYS * (_currentPage - 1)); 
            int index = 0;

            for(int i = startDay; i < startDay + WEEK_DAYS; ++i) {
                SetBonus(_bonusListGO[index], _loginBonusVO.master.items[i]);
                // Only days before today get a visible stamp, because today's stamp is turned on
                // by the animation. For example, _getBonusDay 9 on page 2 stamps items 7 and 8 in
                // slots 0 and 1.
                bool isSetStamp = i < _getBonusDay;
                SetStamp(_bonusListGO[index], isSetStamp);
                ++index;
            }
        }

        private void SetBonus(GameObject go, LoginBonusItemMasterVO vo) {
            if(go == null || vo == null) {
                return;
            }
            go.FindDeep("DayText").GetComponent<Text>().text = vo.day.ToString() + "日目";
            go.FindDeep("NumText").GetComponent<Text>().text = vo.amount.ToString();
        }
        private void SetStamp(GameObject go, bool isSet) {
            if(go == null) {
                return;
            }
            go.FindDeep("Stamp").SetActive(isSet);
        }

        private void SetPageInfo() {
            // With a single page there is nothing to switch, so the page info is hidden and no
            // icons are made.
            if(_maxPageNum < 2) {
                _pageInfoGO.SetActive(false);
                return;
            }

            CreatePageIcons();
        }

        private void CreatePageIcons() {
            for(int i = 0; i < _maxPageNum; ++i) {
                Image image = Instantiate(_pageIconPrefab).GetComponent<Image>();
                _createdIcons.Add(image);
                image.transform.SetParent(_pageIconsGO.transform, false);
            }
            SetPageIconLighting();
        }

        private void SetPageIconLighting() {
            for(int i = 0; i < _createdIcons.Count; ++i) {
                Image image = _createdIcons[i];
                // Highlights the icon for the current page and dims the rest; for example, page 2
                // lights icon 1.
                if(i == (_currentPage - 1)) {
                    image.sprite = _buttonUpTexture;
                }else{ 
                    image.sprite = _buttonDownTexture;
                }
            }
        }

        private void ChangePage(int page) {
            // Pages outside 1 to _maxPageNum are ignored, so Next on the last page and Prev on the
            // first page do nothing.
            if(page > _maxPageNum || page < 1) {
                return;
            }

            _currentPage = page;

            SetData();
            SetPageIconLighting(); 
        }

        // ボタン
        public void OnClickNextButton() {
            if(_animationEnd == false) {
                return;
            }

            ChangePage(_currentPage + 1);
        }

        public void OnClickPreButton() {
            if(_animationEnd == false) {
                return;
            }

            ChangePage(_currentPage - 1);
        }


        private void StartStampAnimation(GameObject go) {
            GameObject stampGO = go.FindDeep("Stamp");
            // Moves the stamp into the animation area while keeping its world position, so it can
            // scale and shake above the other slots. The complete handler puts it back under its
            // slot.
            stampGO.transform.SetParent(_stampAnimationArea, true);

            Image image = stampGO.GetComponent<Image>();
            // The stamp starts transparent at triple size. Over 1.5 seconds it shrinks to normal
            // size while fading to white, then shakes for 0.25 seconds, then the chain waits one
            // more second.
            image.color = new Color(1f, 1f, 1f, 0f);

            stampGO.transform.localScale = new Vector3(3f, 3f, 1f);

            var scaleTween = stampGO.transform.scaleTo(1.5f, 1f, GoEaseType.QuintIn);
            var colorTween = image.colorTo(1.5f, Color.white);
            var shakeTween = Go.to(stampGO.transform,
                                   0.25f,
                                   new GoTweenConfig().shake(new Vector3(0.5f, 0.5f),
                                                            GoShakeType.Position,
                                                            1));

            var chain = new GoTweenChain();
            var flow = new GoTweenFlow();

            flow.insert(0f, scaleTween);
            flow.insert(0f, colorTween);
            
            chain.append(flow);
            chain.append(shakeTween);
            
            chain.appendDelay(1f);

            chain.setOnCompleteHandler((t)=> {
                stampGO.transform.SetParent(go.transform, true);
                // Destroys the finished chain before enabling the buttons and opening the result
                // window.
                t.destroy();
                _animationEnd = true;
                OpenLoginBonusResultWindow();
            });

            chain.play();

            // Activated after play starts, so the stamp first appears in its transparent, enlarged
            // start state.
            stampGO.SetActive(true);
        }

        private void OpenLoginBonusResultWindow() {
            LoginBonusResultWindow window = GameObject.Instantiate(_loginBonusResultWindowPrefab).GetComponent<LoginBonusResultWindow>();
            
            // Shows today's item at _getBonusDay; the close callback does nothing here.
            window.Initialize(_loginBonusVO.master.name, _loginBonusVO.master.items[_getBonusDay], () => {});
            DialogManager.Open(window);
        }

        public void OnClickCloseButton() {
            if(_animationEnd == false) {
                return;
            }
            
            if(_onClickClose != null) {
                _onClickClose();
            }
            // Returns to the previous screen and destroys the page icons; the close callback above
            // has already run by this point.
            CloseAndShowOverlays();
        }

        public void CloseAndShowOverlays() {
            ScreenManager.Return();
            Dispose();
        }

        protected override void Dispose() {
            // Destroys every page icon made by CreatePageIcons and then empties the list.
            foreach(Image image in _createdIcons) {
                Destroy(image.gameObject);
            }
            _createdIcons.Clear();
        }
    }
}
