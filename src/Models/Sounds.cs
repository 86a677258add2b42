/*
 * Scene component that holds the game's audio clips and looks them up by SoundType. The enum
 * member's position doubles as the index into Clips, so the enum and the array must stay in the
 * same order.
 */
using MainApplication.Models.Singletons;
using UnityEngine;

namespace MainApplication.Models
{
    /// <summary>
    /// The game's sound clips, one per SoundType (Clips is indexed by the enum value).
    /// </summary>
    public class Sounds : UnitySingleton<Sounds>
    {
        /// <summary>
        /// The members have no explicit values, so each one's number is its position counted from
        /// 0: Ads is 0 and BCoinsBuy is 1. Inserting, removing or reordering a member shifts every
        /// later index, and Clips must then be reordered to match.
        /// </summary>
        public enum SoundType
        {
            Ads, BCoinsBuy, BContinue, BExtraword, BHint, BMix, BNext, BOk, BPickUp, BPizza,
            BSelLanguage, BSelStore, BSettings, BShare, BSkip, BSocial, FBonusNotebook,
            FCompleteNotebook, PopUpCompliment3, PopUpLanguage, PopUpNotification, PopUpOut,
            PopUpPlateIn, PopUpStore, PopUpWin, RewardPickUp, RewardYour, SfxAirPlaneFly,
            SfxAirPlaneUp, SfxAirplaneDown, SfxClothChange, SfxContinueIn, SfxContinueOut, SfxCook,
            SfxCookDown, SfxCookUp, SfxCurtain, SfxDishIn, SfxDishOut, SfxExtraWord,
            SfxExtraWordToBar, SfxFillCheese1, SfxFillCheese2, SfxFillCheese3, SfxFillCheese4,
            SfxFillCheese5, SfxFillGreens1, SfxFillGreens2, SfxFillGreens3, SfxFillGreens4,
            SfxFillGreens5, SfxFillMeat1, SfxFillMeat2, SfxFillMeat3, SfxFillMeat4, SfxFillMeat5,
            SfxFillSause1, SfxFillSause2, SfxFillSause3, SfxFillSause4, SfxFillSause5,
            SfxFillVegetable1, SfxFillVegetable2, SfxFillVegetable3, SfxFillVegetable4,
            SfxFillVegetable5, SfxHint, SfxLetterEnter1, SfxLetterEnter2, SfxLetterEnter3,
            SfxLetterEnter4, SfxLetterEnter5, SfxLetterEnter6, SfxLetterEnter7, SfxLetterEnterBreak,
            SfxLetterIn1, SfxLetterIn2, SfxLetterIn3, SfxLetterIn4, SfxLetterIn5, SfxLetterIn6,
            SfxLetterIn7, SfxMix, SfxOops, SfxPhoto1, SfxPhoto2, SfxPhoto3, SfxPhoto4,
            SfxPizzaThrow, SfxProgressBarClick, SfxProgressBarComplete, SfxReward,
            SfxRewardInKitchen, SfxSalt, SfxShowLetterFailWord, SfxShowLetterSuccesWord,
            SfxThumbsUp1, SfxWordCell, WpBBackP, WpMWin, WpSfxCoins2X, WpSfxCoins2XTo
        }

        /// <summary>
        /// Should hold one clip per SoundType in declaration order. As a public field it is
        /// serialized and set in the Unity inspector.
        /// </summary>
        public AudioClip[] Clips;

        public AudioClip GetClip(SoundType type)
        {
            // The cast gives the enum's position. For example, BNext is 6, so Clips[6] is
            // returned, and a Clips array shorter than the enum throws for the later types.
            return Clips[(int)type];
        }

        /// <summary>
        /// The clip's length in seconds.
        /// </summary>
        public float LengthSounds(SoundType type)
        {
            return GetClip(type).length;
        }
    }
}
