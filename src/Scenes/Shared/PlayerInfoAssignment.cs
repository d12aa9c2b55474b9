/*
 * Fills a player info panel from a player object. Each of the five UI elements is found by child
 * name on first access, cached, and skipped when absent. This lets one component serve panels that
 * show only some of the fields.
 */
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared
{
    public class PlayerInfoAssignment : MonoBehaviour
    {
        /// <summary>
        /// playerVO must be non-null whenever any of the name, rank, ID or guild texts exist,
        /// because their fields are read directly.
        /// </summary>
        public void SetData(PlayerVOBase playerVO)
        {
            if (profileIcon != null)
            {
                profileIcon.Initialize(playerVO, false);
            }
            if (nameText != null)
            {
                nameText.text = playerVO.name;
            }
            if (rankText != null)
            {
                // For example, rank 12 shows as "RANK：12", with a full-width colon.
                rankText.text = "RANK：" + playerVO.rank.ToString();
            }
            if (displayIdText != null)
            {
                displayIdText.text = "ID：" + playerVO.display_id.ToString();
            }
            if (guildNameText != null)
            {
                guildNameText.text = "同盟：" + playerVO.guild_name;
            }
        }

        ProfileFaceIcon profileIcon
        {
            get
            {
                // A result is cached only when the child is found, so a missing child is searched
                // for again on every access.
                if (_profileIcon == null)
                {
                    var profileIconObj = transform.FindDeep("ProfileFaceIcon", true);
                    if (profileIconObj != null)
                    {
                        _profileIcon = profileIconObj.GetComponent<ProfileFaceIcon>();
                    }
                }
                return _profileIcon;
            }
        }

        Text rankText
        {
            get
            {
                if (_rankText == null)
                {
                    // Each lookup goes through the FindDeep extension from the start point of this
                    // transform.
                    var rankTextObj = transform.FindDeep("RankText", true);
                    if (rankTextObj != null)
                    {
                        // If the object exists but has no Text component, null is cached, and the
                        // next access searches again.
                        _rankText = rankTextObj.GetComponent<Text>();
                    }
                }
                return _rankText;
            }
        }

        Text nameText
        {
            get
            {
                if (_nameText == null)
                {
                    var nameObj = transform.FindDeep("PlayerNameText", true);
                    if (nameObj != null)
                    {
                        _nameText = nameObj.GetComponent<Text>();
                    }
                }
                return _nameText;
            }
        }

        Text displayIdText
        {
            get
            {
                // This uses the same lazy pattern as the other properties, searching for
                // "DisplayIdText".
                if(_displayIdText==null)
                {
                    var displayIdObj = transform.FindDeep("DisplayIdText", true);
                    if(displayIdObj != null)
                    {
                        _displayIdText = displayIdObj.GetComponent<Text>();
                    }
                }
                return _displayIdText;
            }
        }

        Text guildNameText
        {
            get
            {
                if (_guildNameText == null)
                {
                    // This searches for "GuildNameText". The displayed value gets a "同盟：" prefix
                    // in SetData.
                    var guildNameObj = transform.FindDeep("GuildNameText", true);
                    if(guildNameObj != null)
                    {
                        _guildNameText = guildNameObj.GetComponent<Text>();
                    }
                }
                return _guildNameText;
            }
        }

        ProfileFaceIcon _profileIcon;   // プレイヤーアイコン
        Text _rankText;                 // プレイヤーランク
        Text _nameText;                 // プレイヤー名
        Text _displayIdText;            // プレイヤー表示ID
        Text _guildNameText;            // プレイヤーの同盟
    }
}
