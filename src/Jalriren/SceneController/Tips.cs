/*
 * Picks tips at random from the tips master, weighted by each entry's weight, using only entries
 * of kind 0. NextDownloadImagePath draws from all such entries and stores the pick as the current
 * tip, which downloadImagePath and GetCurrentTips then return. GetTextTips draws only among
 * entries with no image name and stores nothing.
 */
using System;
using System.Linq;
using Jalriren.VO;

namespace Jalriren.SceneController
{
    public class Tips
    {
        /// <summary>
        /// Starts as an empty master object, so the getters return defaults until
        /// NextDownloadImagePath picks a tip.
        /// </summary>
        private TipsMasterVO currentTips = new TipsMasterVO();

        /// <summary>
        /// Rebuilt from the master on every access.
        /// </summary>
        private System.Collections.Generic.List<TipsMasterVO> _tipsMasterVOs
        {
            get
            {
                var masters = MasterVO.Instance.tips_masters;
                if (masters == null)
                {
                    return new System.Collections.Generic.List<TipsMasterVO>();
                }
                else
                {
                    return masters.Where(a => a.kind == 0).ToList();
                }
            }
        }

        public string downloadImagePath
        {
            get
            {
                return currentTips.image_path;
            }
        }

        public TipsMasterVO GetCurrentTips()
        {
            return currentTips;
        }

        /// <summary>
        /// 次に表示させる画像を決めてファイルパスを返す
        /// </summary>
        /// <returns>The download image path.</returns>
        public string NextDownloadImagePath()
        {
            // Tipsデータが無い場合は空を返す
            if (!_tipsMasterVOs.Any())
            {
                return string.Empty;
            }

            int max = _tipsMasterVOs.Select(a => a.weight).Sum();
            // Next(0, max) returns 0 to max-1, and subtracting weights in order finds the entry
            // whose range holds the value. E.g. weights 3, 5, 2 and value 4: 4-3=1 is not below
            // zero, but 1-5=-4 is, so the second entry wins.
            int randomValue = new Random().Next(0, max);
            foreach (TipsMasterVO tips in _tipsMasterVOs)
            {
                randomValue -= tips.weight;
                if (randomValue < 0)
                {
                    currentTips = tips;
                    break;
                }
            }

            // If no entry is chosen, as when every weight is zero, the previous tip's path is
            // returned.
            return currentTips.image_path;
        }

        /// <summary>
        /// テキストTipsの選出
        /// </summary>
        /// <returns></returns>
        public TipsMasterVO GetTextTips()
        {
            var textTips = _tipsMasterVOs.FindAll(a => string.IsNullOrEmpty(a.image_name));
            if (!textTips.Any())
            {
                return new TipsMasterVO();
            }

            int max = textTips.Select(a => a.weight).Sum();
            int randomValue = new Random().Next(0, max);
            foreach (TipsMasterVO tips in textTips)
            {
                randomValue -= tips.weight;
                if (randomValue < 0)
                {
                    return tips;
                }
            }

            // Reached only when the weights never push the value below zero, e.g. all zero.
            return new TipsMasterVO();
        }
    }
}
