/*
 * Holds one line of a story scene. SceneVO carries the speaker, position, emotion, sound,
 * background and message for that line. Before display the raw line is prepared in place:
 * ExtractCommand pulls a leading slash command out of message, ConvertBGNameToPoem moves a poem
 * position's background_name into poem_name, and ReplacePlayerName fills in the player's name. The
 * asset path properties and effect_name read the fields as they stand, so they reflect whichever
 * of these steps have already run.
 */
using System.Collections.Generic;
using UniLinq;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.Util;
using UnityEngine;

namespace Jalriren.VO
{
    public class SceneVO
    {
        public const string COMMAND_EFFECT = "effect";
        public const string COMMAND_SLEEP = "sleep";
        public const string COMMAND_CLEAR = "clear";

        public const string SPEAKER_NONE = "0";

        public const int POSITION_KIND_N    = 0;
        public const int POSITION_KIND_L    = 1;
        public const int POSITION_KIND_C    = 2;
        public const int POSITION_KIND_R    = 3;
        public const int POSITION_KIND_B    = 4;
        public const int POSITION_KIND_TO   = 5;
        public const int POSITION_KIND_DESC_S  = 6;
        public const int POSITION_KIND_DESC_C  = 7;
		public const int POSITION_KIND_POEM    = 8;

        public const int INVERSE_KIND_NONE  = 0;
        public const int INVERSE_KIND_ON    = 1;
        public const int INVERSE_KIND_OFF   = 2;

        public int      id;
        public int      story_master_code;
        public string   speaker_kind;
        public int      position_kind;
        public int      emotion_kind;
        public int      inverse_kind;
        public string   bgm_name;
        public string   background_name;
        public string   name;
        public string   se_name;
        public string   poem_name;
        public string   command;
        public string   message;
		public string   face_scene_asset_bundle_path;
		public string   face_scene_2d_asset_bundle_path;
		public string   story_face_asset_bundle_path;
		/// <summary>
		/// Starts empty. ExtractCommand replaces it with the tokens that follow the command word.
		/// </summary>
		public List<string> command_option = new List<string>();

        public string bg_asset_bundle_path
        {
            get
            {
				// A null name and the value "1" both give an empty path, so no background is
				// loaded.
				if (background_name == null || background_name == "1") return string.Empty;

				int number;
				// Numeric names go through Utils.ZeroPadding with width 5 before bg_path is
				// prepended. Other names are appended as written.
				bool isNumber = int.TryParse(background_name, out number);
				if (isNumber) {
                    return AssetBundlePaths.bg_path + Utils.ZeroPadding(number, 5);
				} else {
					return AssetBundlePaths.bg_path + background_name;
				}
            }
        }

        public string poem_asset_bundle_path
        {
            get
            {
                if (poem_name == null) return string.Empty;

                return AssetBundlePaths.poem_path + poem_name;
            }
        }

        public string se_asset_bundle_path
        {
            get
            {
                if (se_name == null) return string.Empty;

                return AssetBundlePaths.se_path + se_name;
            }
        }

        public string effect_name
        {
            get
            {
                // Valid only after ExtractCommand has filled command_option. An "effect" command
                // with no options makes the [0] index throw.
                if (command == COMMAND_EFFECT) {
                    return command_option[0];
                }

                return null;
            }
        }

        public void ReplacePlayerName()
        {
            // Does nothing when the player's name is empty, so the placeholder stays in the text.
            if(string.IsNullOrEmpty(App.core.playerVO.name)) return;
            if(name != null) name = name.Replace(GameInfoVO.PLAYER_NAME_REPLACEMENT, App.core.playerVO.name);
            if(message != null) message = message.Replace(GameInfoVO.PLAYER_NAME_REPLACEMENT, App.core.playerVO.name);
        }

        public void ConvertBGNameToPoem()
        {
			// 8 is the value of POSITION_KIND_POEM. After the move, background_name is null, so
			// bg_asset_bundle_path returns empty for this line.
			if (position_kind == 8 && !string.IsNullOrEmpty(background_name)) {
                poem_name = background_name;
                background_name = null;
            }
        }

        /// <summary>
        /// Only messages beginning with '/' are touched. Take "/effect fire\nHello": the first line
        /// is split on spaces, command becomes "effect", command_option becomes ["fire"] and
        /// message becomes "Hello".
        /// </summary>
        public void ExtractCommand()
        {
            if(!string.IsNullOrEmpty(message) && message[0] == '/')
            {
                var command_str = message.Split('\n')[0];
                var command_options = command_str.Split(' ').ToList();
                // Replace removes every '/' in the first token, not only the leading one.
                this.command = command_options[0].Replace("/", "");
                this.command_option = command_options.GetRange(1, command_options.Count - 1);

                // The line plus its newline is removed first, so no leading newline is left
                // behind. The second Replace covers a message that is only the command line, with
                // no newline after it. Both calls remove every occurrence, not just the first.
                this.message = message.Replace(command_str + "\n", "").Replace(command_str, "");
            }
        }
    }
}
