/*
 * Tracks the current tutorial step and its step list, and holds fixed codes and names that
 * tutorial flows compare against.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Jalriren.Core;

namespace Jalriren.VO
{
    public class TutorialVO
    {
        public int current_step;
        public List<StepVO> stepVOs;

        public static string TUTORIAL_KEYRING_NAME = "KeyRingListItemTutorial";
        public const int TUTORIAL_UNIT_CODE = 606;
        public const int TUTORIAL_REGION_CODE = 2;
        public const int TUTORIAL_PARTY_NUM = 3;
        public const int TUTORIAL_TOWER_SIXTH_CODE = 110600;
    }
}
