using System;
using System.Collections.Generic;
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using MainApplication.Views.Animations;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static MainApplication.Models.Sounds;

namespace MainApplication.Views.Progress
{
    /// <summary>
    /// A pooled town of the progress screen: its name, its play button (only for an open town),
    /// the grey cover of a closed town, the "done" mark of a finished one, and below it the levels
    /// played, the friends who are there, or the invite-friends reward.
    /// </summary>
    public class TownView : MonoBehaviour
    {
        [Required] public RectTransform RectTransform;
        [Required] public TextMeshProUGUI NameText;
        [Required] public TextMeshProUGUI CountLetterText;
        [Required] public Button PlayButton;
        [Required] public Breath PlayButtonBreath;
        [Required] public CanvasGroup GrayscaleCanvasGroup;
        [Required] public RectTransform StateRectTransform;
        [Required] public RectTransform FriendsRectTransform;
        [Required] public InviteFriends InviteFriends;
        public List<CanvasGroup> StripsGraysScaleCanvasGroups;

        public Town Town { get; private set; }

        public bool ActivityTown => Town.ActivityTown;

        private Action<Town> _onClick;
        private Localized _localized;

        public void Initialized()
        {
            _localized = Singleton<Localized>.Instance;
        }

        public void SetTown(Town town, Action<Town> onClick)
        {
            Town = town;
            _onClick = onClick;
            UpdateLanguage();
        }

        /// <summary>
        /// Also shows the town's state again: progress is kept per language.
        /// </summary>
        public void UpdateLanguage()
        {
            NameText.text = _localized.GetLanguageText(Town.Key);
            GrayscaleCanvasGroup.DOKill();
            GrayscaleCanvasGroup.alpha = Town.ActivityTown ? 0f : 1f;
            PlayButton.enabled = Town.ActivityTown;
            StateRectTransform.localScale = Vector3.one;
            StateRectTransform.gameObject.SetActive(!Town.FirstGame);
            InviteFriends.UpdateText();
            ShowCountLetterOrFriends();
        }

        private void OnEnable()
        {
            // A popped view is enabled before it has a town.
            if (Town != null)
                ShowCountLetterOrFriends();
        }

        public void PlayOnClick()
        {
            _onClick(Town);
        }

        /// <summary>
        /// The town opens: the grey cover fades away.
        /// </summary>
        public void HideGrayscale()
        {
            GrayscaleCanvasGroup.DOFade(0f, 1f);
            PlayButton.enabled = true;
        }

        public void ShowGrayscaleMoment()
        {
            GrayscaleCanvasGroup.DOKill();
            GrayscaleCanvasGroup.alpha = 1f;
            PlayButton.enabled = false;
        }

        public void HideStateActivity()
        {
            StateRectTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// The "done" mark pops in, then finish.
        /// </summary>
        public void ShowStateActivity(Action finish)
        {
            StateRectTransform.localScale = Vector3.zero;
            StateRectTransform.gameObject.SetActive(true);
            UnitySingleton<SoundsController>.Instance.Play(SoundType.SfxProgressBarComplete);
            ShowCountLetterOrFriends();
            DOTween.Sequence()
                .Append(StateRectTransform.DOScale(Vector3.one * 1.1f, 0.3f))
                .Append(StateRectTransform.DOScale(Vector3.one, 0.1f))
                .AppendCallback(() => finish());
        }

        public void ShowFriend(FriendView friendView)
        {
            friendView.RectTransform.SetParent(FriendsRectTransform, false);
            ShowCountLetterOrFriends();
        }

        public void ShowInviteFriends()
        {
            InviteFriends.gameObject.SetActive(InviteFriends.Enable);
        }

        /// <summary>
        /// Under the name: the invite reward while it is on this town, else the friends here, else
        /// the levels played.
        /// </summary>
        public void ShowCountLetterOrFriends()
        {
            CountLetterText.text = string.Format("{0}/{1}", Town.FirstGame ? Town.LocalCurrentLevel : Town.CountLevel,
                Town.CountLevel);
            CountLetterText.gameObject.SetActive(!InviteFriends.Enable && FriendsRectTransform.childCount == 0);
            FriendsRectTransform.gameObject.SetActive(!InviteFriends.Enable);
        }

        /// <summary>
        /// After a social login.
        /// </summary>
        public void Social()
        {
            ShowCountLetterOrFriends();
        }

        public void Clear()
        {
            PlayButtonBreath.Clear();
        }
    }
}
