/*
 * Keeps one instance of each dialog and a stack of the dialogs now open. Initialized instantiates
 * every prefab once, hidden, under the dialogs panel. Each Show method then pushes its instance,
 * passes it the caller's data and callbacks, shows it and returns it. Close pops and closes the
 * top dialog, while Close(dialog) removes a given dialog from any depth. ActivityDialog and
 * ReactionPlayer look only at the stack, and Initialized must run before any Show call, since the
 * instance fields are null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MainApplication.Models.Interfaces;
using MainApplication.Models.Singletons;
using MainApplication.Views;
using MainApplication.Views.Dialogs;
using MainApplication.Views.Dialogs.Bonus;
using MainApplication.Views.Dialogs.Store;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Controllers
{
    public class DialogController : UnitySingleton<DialogController>, IInitialized
    {
        /// <summary>
        /// Every dialog instance is parented under this panel by InstancePrefab.
        /// </summary>
        [Required]
        [SceneObjectsOnly]
        public RectTransform DialogsPanelRectTransform;
        
        [Required]
        public GameObject StoreDialog;
        private StoreDialog _storeDialog;
        
        [Required]
        public GameObject FinalLevelDialog;
        private FinalLevelDialog _finalLevelDialog;
        
        /// <summary>
        /// Prefab fields without [Required] are still instantiated unconditionally in Initialized,
        /// so each of them must be assigned as well.
        /// </summary>
        public GameObject VideoAdvertisingDialog;
        private VideoAdvertisingDialog _videoAdvertisingDialog;

        public GameObject BeggarDialog;
        private BeggarDialog _beggarDialog;

        public GameObject DailyBonusDialog;
        private DailyBonusDialog _dailyBonusDialog;
        
        public GameObject SettingsDialog;
        private SettingsDialog _settingsDialog;

        public GameObject LanguageDialog;
        private LanguageDialog _languageDialog;

        public GameObject NotebookDialog;
        /// <summary>
        /// The only dialog instance readable from outside; it stays null until Initialized runs.
        /// </summary>
        public Views.Dialogs.Note.NotebookDialog NoteBookDialog { get; private set; }

        public GameObject UniversaDialogGameObject;

        private UniversalDialog _universalDialog;

        public GameObject InviteFrinedsDialogGameObject;
        private InviteFriendsDialog _inviteFriendsDialog;

        public GameObject SkipDialgoGameObject;
        private SkipDialog _skipDialog;

        public GameObject PromotionalDialogGameObject;
        private PromotionalDialog _promotionalDialog;

        public GameObject DescriptionAdwardDialogGameObject;
        private DescriptionAdwardDialog _descriptionAdwardDialog;
        
        /// <summary>
        /// Open dialogs, with the most recent push on top. Show methods push without checking, so a
        /// dialog shown twice appears twice, and ShowDescriptionAdwardDialog and
        /// ShowDescriptionLampDialog push the same instance.
        /// </summary>
        private readonly Stack<Dialog> _stackDialogs = new Stack<Dialog>();

        public bool ActivityDialog
        {
            get { return _stackDialogs.Count > 0; }
        } 
        
        public bool ReactionPlayer
        {
            // True when no dialog is open; otherwise the topmost dialog alone decides, whatever
            // lies beneath it.
            get { return _stackDialogs.Count <= 0 || _stackDialogs.Peek().ReactionPlayer; }
        }

        /// <summary>
        /// Closes the most recent dialog and does nothing on an empty stack. Only the popped entry
        /// is removed, so another entry for the same instance can remain below.
        /// </summary>
        public void Close()
        {
            if (_stackDialogs.Count > 0)
            {
                _stackDialogs.Pop().Close(true);
            }
        }

        /// <summary>
        /// A dialog closing itself: it is taken off the stack wherever it sits, then closed.
        /// </summary>
        public void Close(Dialog dialog)
        {
            // Stack enumerates from top to bottom, so the filtered list is reversed and pushed
            // back bottom first to keep the order. Example: pushes C, B, A give top A, B, C;
            // closing B filters to A, C, reverses to C, A, and pushing those leaves A on top of C.
            // Every entry equal to dialog is removed, and dialog is closed even when it was not on
            // the stack.
            var others = _stackDialogs.Where(d => d != dialog).Reverse().ToList();
            _stackDialogs.Clear();
            others.ForEach(_stackDialogs.Push);
            dialog.Close(true);
        }
        
        #region INSTANCES
        
        /// <summary>
        /// Instantiates the prefab, hides it and parents it under the dialogs panel, then calls the
        /// Dialog component's Initialized. SetParent with worldPositionStays false keeps the
        /// prefab's local RectTransform values rather than its world position. A prefab without a
        /// Dialog component leaves result null, so the Initialized call throws.
        /// </summary>
        private Dialog InstancePrefab(GameObject prefab)
        {
            var dialogGo = Instantiate(prefab);
            dialogGo.SetActive(false);
            dialogGo.transform.SetParent(DialogsPanelRectTransform, false);
            var result = dialogGo.GetComponent<Dialog>();
            result.Initialized();
            return result;
        }
        
        #endregion
        
        #region INITIALIZED

        /// <summary>
        /// The casts throw InvalidCastException if a prefab's Dialog component is not the expected
        /// subtype.
        /// </summary>
        public void Initialized()
        {
            _storeDialog = (StoreDialog)InstancePrefab(StoreDialog);
            _finalLevelDialog = (FinalLevelDialog)InstancePrefab(FinalLevelDialog);
            _videoAdvertisingDialog = (VideoAdvertisingDialog)InstancePrefab(VideoAdvertisingDialog);
            _beggarDialog = (BeggarDialog)InstancePrefab(BeggarDialog);
            _dailyBonusDialog = (DailyBonusDialog)InstancePrefab(DailyBonusDialog);
            _settingsDialog = (SettingsDialog)InstancePrefab(SettingsDialog);
            _languageDialog = (LanguageDialog)InstancePrefab(LanguageDialog);
            NoteBookDialog = (Views.Dialogs.Note.NotebookDialog)InstancePrefab(NotebookDialog);
            _universalDialog = (UniversalDialog)InstancePrefab(UniversaDialogGameObject);
            _inviteFriendsDialog = (InviteFriendsDialog)InstancePrefab(InviteFrinedsDialogGameObject);
            _skipDialog = (SkipDialog)InstancePrefab(SkipDialgoGameObject);
            _promotionalDialog = (PromotionalDialog)InstancePrefab(PromotionalDialogGameObject);
            _descriptionAdwardDialog = (DescriptionAdwardDialog)InstancePrefab(DescriptionAdwardDialogGameObject);
        }

        #endregion
        
        
        #region SHOW DIALOG

        /// <summary>
        /// Like every Show method, this pushes before configuring and showing, so ActivityDialog is
        /// already true while SetDialog and Show run. It returns the shared instance, so a later
        /// call reconfigures the same object.
        /// </summary>
        public StoreDialog ShowStoreDialog(Action finishClose, Action showVideo, bool activityShowVideo = true)
        { 
            _stackDialogs.Push(_storeDialog);           
            _storeDialog.SetDialog(finishClose, showVideo, activityShowVideo);
            _storeDialog.Show();
            return _storeDialog;
        }
        
        public FinalLevelDialog ShowFinalLevelDialog(Views.Game.PizzaCooking.PizzaView pizzaView, int idCountry, string town, int currentLevel, 
            int countLevel, Action farther, UiMoneyView uiMoneyView, RectTransform point, bool firstGameTown)
        {
            _stackDialogs.Push(_finalLevelDialog);
            _finalLevelDialog.SetDialog(pizzaView, idCountry, town, currentLevel, countLevel,farther, uiMoneyView, point, firstGameTown);
            _finalLevelDialog.Show();
            return _finalLevelDialog;
        }
        
        public VideoAdvertisingDialog ShowVideoAdversingDialog(Action showVideo, Action finish)
        {
            _stackDialogs.Push(_videoAdvertisingDialog);
            _videoAdvertisingDialog.SetDialog(showVideo, finish);
            _videoAdvertisingDialog.Show();
            return _videoAdvertisingDialog;
        }
        
        public BeggarDialog ShowBeggarDialog(Action rate = null, Action later = null, Action finish = null)
        {
            _stackDialogs.Push(_beggarDialog);
            _beggarDialog.SetBeggar(rate, later, finish);
            _beggarDialog.Show();
            return _beggarDialog;
        }

        public DailyBonusDialog ShowDailyBonusDialog(RectTransform point, UiMoneyView moneyUiMoneyView, Action finish = null)
        {
            _stackDialogs.Push(_dailyBonusDialog);
            _dailyBonusDialog.SetDailyDialog(point, moneyUiMoneyView, finish);
            _dailyBonusDialog.Show();
            return _dailyBonusDialog;
        }
        
        public SettingsDialog ShowSettingsDialog(Action<Action> changeLanguage)
        {
            _stackDialogs.Push(_settingsDialog);
            _settingsDialog.Set(changeLanguage);
            _settingsDialog.Show();
            return _settingsDialog;
        }
        
        public LanguageDialog ShowLanguageDialog(Action<Action> changeLanguage)
        {
            _stackDialogs.Push(_languageDialog);
            _languageDialog.Set(changeLanguage);
            _languageDialog.Show();
            return _languageDialog;
        }

        public Views.Dialogs.Note.NotebookDialog ShowNotebookDialog(List<string> notebookList, 
            Action finish, RectTransform hintRectTransform, UiMoneyView uiMoneyView)
        {
            _stackDialogs.Push(NoteBookDialog);
            NoteBookDialog.Set(notebookList, finish, hintRectTransform, uiMoneyView);
            NoteBookDialog.Show();
            return NoteBookDialog;
        }

        public UniversalDialog ShowUniversalDialog(UniversalDialog.TypeDialog typeAddMoney, int countMoney = 0,
            Action finish = null)
        {
            _stackDialogs.Push(_universalDialog);
            _universalDialog.Set(typeAddMoney, countMoney, finish);
            _universalDialog.Show();
            return _universalDialog;
        }

        public InviteFriendsDialog ShowInviteFriendsDialog(Action<bool> invite)
        {
            _stackDialogs.Push(_inviteFriendsDialog);
            _inviteFriendsDialog.Set(invite);
            _inviteFriendsDialog.Show();
            return _inviteFriendsDialog; 
        }
        
        public SkipDialog ShowSkipDialog(string currentLevel, Action succes, Action close)
        {
            _stackDialogs.Push(_skipDialog);
            _skipDialog.Set(currentLevel, succes, close);
            _skipDialog.Show();
            return _skipDialog; 
        }

        public PromotionalDialog ShowPromotionalDialog(string townName, Action close)
        {
            _stackDialogs.Push(_promotionalDialog);
            _promotionalDialog.Set(townName, close);
            _promotionalDialog.Show();
            return _promotionalDialog;
        }

        public DescriptionAdwardDialog ShowDescriptionAdwardDialog(Views.Adwards.AdwardType adwardType)
        {
            _stackDialogs.Push(_descriptionAdwardDialog);
            _descriptionAdwardDialog.Set(adwardType);
            _descriptionAdwardDialog.Show();
            return _descriptionAdwardDialog;
        }
        
        /// <summary>
        /// Reuses the award description instance and only switches it with SetLamp, so a lamp
        /// description and an award description are one object; showing both leaves two stack
        /// entries for it.
        /// </summary>
        public DescriptionAdwardDialog ShowDescriptionLampDialog()
        {
            _stackDialogs.Push(_descriptionAdwardDialog);
            _descriptionAdwardDialog.SetLamp();
            _descriptionAdwardDialog.Show();
            return _descriptionAdwardDialog;
        }
        
        #endregion
    }
}
