/*
 * Describes both scenes to SceneBuilder as tables and registers their build functions with the
 * runtime under Load and Main. PrefabTypes, Settings and Buttons are read by every builder;
 * Prefabs turns PrefabTypes into factories that each build one prefab with a builder of its own,
 * pointed at the main scene's builder so that singleton fields stay null. BuildMain fills the
 * static Scene first, and the store rows, the map's countries and the prefab factories read it
 * when they run. Once the tree is built, BuildMain hands ApplicationController its ordered list of
 * objects to initialize and ScreensController its three panels, which start hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MainApplication.Controllers;
using MainApplication.Views;
using MainApplication.Views.Dialogs;
using MainApplication.Views.Game;
using MainApplication.Views.Game.PizzaCooking;
using MainApplication.Views.Map;
using MainApplication.Views.Photographer;
using MainApplication.Views.Progress;
using MainApplication.Views.Dialogs.Store;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The game's two scenes, built in code as the Unity editor would have saved them: the loading scene
    /// (LoadController and its LoadView) and the main scene that it loads, with every controller, view,
    /// dialog prefab and pool prefab that the scripts' fields name.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Game's constructor loads this scene and logs its screen each time the text changes,
        /// until the active scene is Main.
        /// </summary>
        public const string Load = "Load";
        /// <summary>
        /// Once this scene is active, Game waits 3 seconds and names each town's play button after
        /// its key.
        /// </summary>
        public const string Main = "Word Pizza";

        /// <summary>Prefab fields of the controllers, by field name: the component on the prefab's root.</summary>
        private static readonly Dictionary<string, string> PrefabTypes = new Dictionary<string, string>
        {
            {"StoreDialog", "StoreDialog"}, {"FinalLevelDialog", "FinalLevelDialog"}, {"VideoAdvertisingDialog", "VideoAdvertisingDialog"},
            {"BeggarDialog", "BeggarDialog"}, {"DailyBonusDialog", "DailyBonusDialog"}, {"SettingsDialog", "SettingsDialog"},
            {"LanguageDialog", "LanguageDialog"}, {"NotebookDialog", "NotebookDialog"}, {"UniversaDialogGameObject", "UniversalDialog"},
            {"InviteFrinedsDialogGameObject", "InviteFriendsDialog"}, {"SkipDialgoGameObject", "SkipDialog"},
            {"PromotionalDialogGameObject", "PromotionalDialog"}, {"DescriptionAdwardDialogGameObject", "DescriptionAdwardDialog"},
            {"Letter", "Letter"}, {"BoxLetter", "BoxLetter"}, {"CountryView", "CountryView"}, {"TownView", "TownView"},
            {"ComponentPizza", "ComponentPizza"}, {"Friend", "FriendView"}, {"FlyingEnergy", "FlyingEnergy"}, {"Hint", "Hint"},
            {"Inscription", "Inscription"}, {"NoteListGameObject", "NoteList"}, {"EffectsGameObject", "Effects"},
            {"InviteFrineGameObject", "InviteFriend"}, {"SoundGameObject", "Sound"}, {"SpiceGameObject", "Spice"},
        };

        /// <summary>A CanvasGroup that starts transparent.</summary>
        private static readonly Func<Component, object> Faded = c =>
        {
            // Game's Visible skips a child whose CanvasGroup alpha is 0 or less, and Screen prints
            // a table cell's letter only when it is shown or its LetterCanvasGroup alpha is above
            // 0; with this group, cells print as _ until the game raises the alpha.
            var group = new GameObject("Faded", typeof(RectTransform)).AddComponent<CanvasGroup>();
            group.transform.SetParent(c.transform, false);
            group.alpha = 0f;
            return group;
        };

        /// <summary>A child with a component of its own, where another class's field of that name must not share it.</summary>
        private static Func<Component, object> Own<T>(string name) where T : Component => c =>
        {
            // Value would reuse a library component already on the owner; a child made here gives
            // the field a component of its own, under the owner.
            var own = new GameObject(name, typeof(RectTransform)).AddComponent<T>();
            own.transform.SetParent(c.transform, false);
            return own;
        };

        /// <summary>Settings as the inspector holds them, by "Class.Field" ("Class.Field.Count" for the length of a list).</summary>
        private static readonly Dictionary<string, object> Settings = new Dictionary<string, object>
        {
            {"Sounds.Clips", (Func<Component, object>) (c => Enum.GetNames(typeof(MainApplication.Models.Sounds.SoundType)).Select(n => Runtime.Clip(n, 1f)).ToArray())},
            {"SoundsController.MusicKitchen", (Func<Component, object>) (c => Music(c, "MusicKitchen"))},
            {"SoundsController.MusicGame", (Func<Component, object>) (c => Music(c, "MusicGame"))},
            {"ComponentsPizza.FormulaPizza", (Func<Component, object>) (c => new MainApplication.Models.PizzaCooking.FormulaPizza
            {
                MaxCountElementType = 3, MinCountElementType = 1, PercentFlesh = 0.3f, PercentProduce = 0.3f, PercentCheese = 0.2f, PercentFragrant = 0.2f,
                FleshesElementsLayer = new List<MainApplication.Models.PizzaCooking.ComponentsPizza.Flesh>(), ProducesElementsLayer = new List<MainApplication.Models.PizzaCooking.ComponentsPizza.Produce>(),
                CheesesElementsLayer = new List<MainApplication.Models.PizzaCooking.ComponentsPizza.Cheese>(), FragrantHerbsElementsLayer = new List<MainApplication.Models.PizzaCooking.ComponentsPizza.FragrantHerb>(),
                MaxFleshes = new List<int>(), MaxProduces = new List<int>(), MaxCheese = new List<int>(), MaxFragrantHerb = new List<int>(),
            })},
            {"ComponentPizza.ComponentRectTransform", (Func<Component, object>) (c => c.transform)}, {"ComponentPizza.ComponentImage", Own<Image>("ComponentImage")},
            {"ComponentPizza.CanvasGroup", (Func<Component, object>) (c => { var group = c.gameObject.AddComponent<CanvasGroup>(); group.alpha = 0f; return group; })},
            // The pizza is its view's own object, on the game's platter: the final-level dialog's copy of it goes away whole.
            {"PizzaView.PizzaRectTransform", (Func<Component, object>) (c => c.transform)}, {"PizzaView.GamePlatterRectTransform", (Func<Component, object>) (c => c.transform.parent)},
            {"PizzaView.Basic", "under PizzaRectTransform"}, {"PizzaView.Sauce", "under PizzaRectTransform"}, {"PizzaView.ElementsRectTransform", "under PizzaRectTransform"},
            {"PizzaShare.SharePanel", SceneBuilder.Hidden},
            {"PizzaShare", (Action<Component>) (c => ((PizzaShare) c).BackgroundImageRectTransform.SetParent(((PizzaShare) c).SharePanel.transform, false))},
            {"BoardWithRope.ListLocalizedsKeys", new List<string> {"board_not_word", "board_found", "board_extra", "board_length"}},
            {"BoardWithRope.Text", Own<TMPro.TextMeshProUGUI>("BoardText")}, {"BoardWithRope.TimePause", 2f}, {"BoardWithRope.LongerLetters", 2}, {"BoardWithRope.LongerTutorialLevel", 2},
            {"Podnos.PepperView", SceneBuilder.Hidden}, {"PepperView.ParticleSystems.Count", 3},
            {"Spice.ListSpices", (Func<Component, object>) (c => Enum.GetNames(typeof(PepperView.TypeSpice)).Select(Blank.Sprite).ToList())},
            {"UiMoneyView", (Action<Component>) (c => c.gameObject.AddComponent<HintText>().Text = (TMPro.TextMeshProUGUI) Own<TMPro.TextMeshProUGUI>("HintsText")(c))},
            {"Podnos.NumberColumnsDependingOnWords", new[] {1, 1, 1, 1, 2, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3}},
            {"Podnos.PreferableSize", 100f}, {"Podnos.PreferableSizeRecruited", 80f}, {"Podnos.SpacingWidthTablePercent", 0.05f},
            {"Podnos.SpacingHeightTablePercent", 0.05f}, {"Podnos.SpacingRecruited", 5f}, {"Podnos.MaxCountWordsSkipLetters", 3}, {"Podnos.TimeSkip", 0.5f},
            {"Podnos.InscriptionSimpleSeconds", 5}, {"Podnos.InscriptionsEpicSeconds", 3}, {"Podnos.InscriptionBlunt", 30},
            {"Podnos.InscriptionsEpicPauseSeconds", 10}, {"Podnos.InscriptionsSimplePauseSeconds", 10},
            {"CountriesView.Step", 1f}, {"Notebook.CountStep", 5}, {"Notebook.CountHints", 25},
            {"Settings.LevelStartBeggar", 3}, {"Settings.RepeartBeggar", 5}, {"Settings.ProgressArcMaxFriendsCount", 3}, {"Settings.AchievementManyCoins", 1000},
            {"Settings.GooglePlay", "https://play.google.com/store/apps/details?id="}, {"Settings.TargetFrameRate", 30}, {"StateController.LeaderboardId", "leaderboard_levels"},
            {"Advertising.StartLevelShowInterstitial", 2}, {"Advertising.PropabilityShowInterstitial", 100}, {"Advertising.CountMinutesNotInterstitial", 3},
            {"FinalLevelDialog.IncreaseFoto", 5}, {"FinalLevelDialog.IncreaseVideo", 5}, {"FinalLevelDialog.AddFoto", 5}, {"FinalLevelDialog.AddVideo", 10},
            {"FinalLevelDialog.Scale", Vector3.one}, {"InviteFriendsDialog.CountAddFrineds", 5}, {"BoxLetter.Size", 1f}, {"BoxLetter.Percent", 0.5f}, {"MapView.LengthStep", 50f}, {"MapView.StepTime", 0.05f}, {"MapView.MinTime", 1f}, {"MapView.StepScale", 0.1f},
            {"Breath.ScaleStart", Vector3.one}, {"Breath.ScaleFinish", Vector3.one * 1.1f}, {"BreathAuto.MinScale", Vector3.one}, {"BreathAuto.MaxScale", Vector3.one * 1.1f},
            {"TwitchingAnimation.MinRandomSeconds", 1}, {"TwitchingAnimation.MaxRandomSeconds", 3}, {"Birdie.MinMaxTime", new Vector2(1, 2)},
            {"Projector.MinMaxRotation", new Vector2(-10, 10)}, {"Lights.Colors.Count", 2}, {"Chef.AnimationCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1))},
            {"BuyButton.IapButton", (Func<Component, object>) (c => c.gameObject.AddComponent<Button>().gameObject.AddComponent<IAPButton>())},
            {"InviteFriendsDialog", (Action<Component>) (c =>
            {
                // Runs after the dialog's fields are set: the friends panel replaces the Content
                // child that the builder gave the ScrollRect, and changes of the scroll position
                // are wired to the dialog's ChangeScroll.
                var dialog = (InviteFriendsDialog) c;
                dialog.ScrollRect.content = dialog.FriendsPanelRectTransform;
                Wire.Add(dialog.ScrollRect, "onValueChanged", dialog, "ChangeScroll");
            })},
            {"StoreDialog.SaleBuyButtons", Rows("SaleBuyButtons", BuyButton.TypeProduct.Sale)}, {"StoreDialog.BuyButtons", Rows("BuyButtons", BuyButton.TypeProduct.Normal)},
            {"StoreDialog.StarterButton", SceneBuilder.Hidden},
            {"LanguageDialog.FlagsImages.Count", 6}, {"LanguageDialog.ListTexts.Count", 6}, {"LanguageDialog.Sprites.Count", 7},
            {"StoreDialog", (Action<Component>) (c =>
            {
                var dialog = (StoreDialog) c;
                // Three groups, each with a product id prefix and the dialog method for a
                // completed purchase; sale rows and the starter share OnCompleteSaleSucces. The
                // starter row, hidden by its setting, joins as a one-item list.
                foreach (var (buttons, id, complete) in new[] {(dialog.BuyButtons, "hints_", "OnCompleteSucces"), (dialog.SaleBuyButtons, "sale_", "OnCompleteSaleSucces"),
                             (new List<BuyButton> {dialog.StarterButton}, "starter", "OnCompleteSaleSucces")})
                    for (var i = 0; i < buttons.Count; i++)
                    {
                        // Row i gets suffix i + 1, so the regular rows are hints_1 to hints_4 and
                        // the sale rows sale_1 to sale_3; the starter keeps the bare id.
                        buttons[i].IapButton.productId = id == "starter" ? id : id + (i + 1);
                        // MakeButton finds the row's own Button by the row's name, the one added
                        // with its IAPButton, so that button carries both the row's OnClickBuy
                        // wire and this one to the dialog's OnStartBuy.
                        SceneBuilder.MakeButton(dialog, buttons[i].transform, buttons[i].name + "=OnStartBuy");
                        // Failures of every group go to OnFailure.
                        Wire.Add(buttons[i].IapButton, "onPurchaseComplete", dialog, complete);
                        Wire.Add(buttons[i].IapButton, "onPurchaseFailed", dialog, "OnFailure");
                    }
            })},
            {"Adwards", (Action<Component>) (c =>
            {
                // Element i takes AdwardType i and that value's name as its object name, so the
                // screen text lists each award by its type name.
                foreach (var (adward, i) in ((Adwards) c).AdwardsChef.Select((a, i) => (a, i)))
                    adward.name = (adward.AdwardType = (Adwards.AdwardType) i).ToString();
            })},
            {"PhotographerAdwards", (Action<Component>) (c =>
            {
                foreach (var (adward, i) in ((PhotographerAdwards) c).Adwards.Select((a, i) => (a, i)))
                {
                    adward.name = (adward.AdwardType = (Adwards.AdwardType) i).ToString();
                    // Unlike the chef's awards, every photographer award starts hidden.
                    adward.gameObject.SetActive(false);
                }
            })},
            {"TakeAwayButton", (Action<Component>) (c => c.gameObject.AddComponent<Button>())},
            {"MapView.CountriesMap", (Func<Component, object>) (c => Resources.Load<TextAsset>("Countries").text.Split('\n', StringSplitOptions.RemoveEmptyEntries)
                .Select(line =>
                {
                    // Each country and town of the map has its own marker and name label.
                    var keys = line.Trim().Split(' ').Select(key => key.Split(':')[0]).ToList();
                    // A line's first key is the country and the rest are its towns, each key cut
                    // at its first ':'; the line "a b:x c" gives country a with name label aName
                    // and towns b and c with labels bName and cName. The main scene's builder
                    // makes them under the map and reuses a game object of the same type and name.
                    var country = (CountryMap) Scene.Get(typeof(CountryMap), c.transform, keys[0]);
                    country.CountryNameText = (TextMeshProUGUI) Scene.Get(typeof(TextMeshProUGUI), country.transform, keys[0] + "Name");
                    // Towns are made under their country's object, so hiding a country hides its
                    // towns.
                    country.TownsMap = keys.Skip(1).Select(key =>
                    {
                        var town = (TownMap) Scene.Get(typeof(TownMap), country.transform, key);
                        // A town's RectTransform is the town's own object.
                        town.TownRectTransform = (RectTransform) town.transform;
                        town.TownNameText = (TextMeshProUGUI) Scene.Get(typeof(TextMeshProUGUI), town.transform, key + "Name");
                        return town;
                    }).ToList();
                    return country;
                }).ToList())},
            {"BoxLetter.LetterCanvasGroup", Faded}, {"BoxLetter.LetterTextCanvasGroup", Faded}, {"BoxLetter.OriolCanvasGroup", Faded},
            {"BoxLetter.CanvasGroupOriolSmailBackground", Faded}, {"GameController.ContinueBreath", SceneBuilder.Hidden},
            {"GameController.ContinueSkipButton", "under ContinueBreath"},
            {"GameController.ButtonsActivity", new List<Button>()},
            {"BoxLetter.TextChar", "under LetterTextCanvasGroup"}, {"BoxLetter.LetterImage", "under LetterCanvasGroup"}, {"BoxLetter.Colors.Count", 10},
            {"TablePanel.PanelRectTransforms.Count", 2}, {"TablePanel.LeftAndRightPositions", new List<Vector2> {new Vector2(-1080, 0), new Vector2(1080, 0)}},
            {"TablePanel.PanelElementsRectTransforms", (Func<Component, object>) (c => ((TablePanel) c).PanelRectTransforms
                .Select(panel => Scene.Get(typeof(RectTransform), panel, "Elements")).Cast<RectTransform>().ToList())},
            {"Inscription.ListImages.Count", 2}, {"Hands.HandsCook.Count", 2}, {"Flingers.FlingersCook.Count", 2}, {"StoreDialog.BuyButtons.Count", 4}, {"StoreDialog.SaleBuyButtons.Count", 3}, {"DescriptionAdwardDialog.AdwardsSprites.Count", 15},
            {"Adwards.AdwardsChef.Count", 15}, {"PhotographerAdwards.Adwards.Count", 15}, {"MainController.Birdies.Count", 2},
            {"SocialButtonProgress.Buttons.Count", 2}, {"SocialButtonProgress.BodyesTexts.Count", 2},
            {"ScreensController.CurtainCanvasGroup", SceneBuilder.Hidden}, {"TutorialHint.Finger", SceneBuilder.Hidden},
            {"TutorialPlayChef.Finger", SceneBuilder.Hidden}, {"TutorialPizzaLetters.FingerRectTransform", SceneBuilder.Hidden},
            // The progress screen's art that tells a state: a closed town's grey cover, a finished town's mark, a finished country's sticker.
            {"TownView", (Action<Component>) (c =>
            {
                ((TownView) c).GrayscaleCanvasGroup.gameObject.AddComponent<Image>().sprite = Blank.Sprite("Closed");
                ((TownView) c).StateRectTransform.gameObject.AddComponent<Image>().sprite = Blank.Sprite("Done");
            })},
            // The grey title is part of the closed country's cover, which fades out once a town opens.
            {"CountryView", (Action<Component>) (c => ((CountryView) c).TitleGraysScale.transform.SetParent(((CountryView) c).PopupCanvasGroup.transform, false))},
            {"Stiker", (Action<Component>) (c => c.gameObject.AddComponent<Image>().sprite = Blank.Sprite("Sticker"))},
            {"CountryView.Stiker", SceneBuilder.Hidden}, {"CountryView.SocialButtonProgress", SceneBuilder.Hidden}, {"TownView.StateRectTransform", SceneBuilder.Hidden},
            {"TownView.InviteFriends", SceneBuilder.Hidden}, {"InviteFriends.ReturnCurrentButton", SceneBuilder.Hidden},
        };

        /// <summary>Store rows, each with its own texts and pictures; only the regular ones start shown.</summary>
        private static Func<Component, object> Rows(string name, BuyButton.TypeProduct type) => c => Enumerable.Range(0, (int) Settings["StoreDialog." + name + ".Count"]).Select(i =>
        {
            // Each row comes from a new prefab builder, so rows named name plus index, from
            // BuyButtons0 to BuyButtons3 for a count of 4, get their own fields and skip
            // singletons; all are made under the dialog, and only Normal rows stay active.
            var row = (BuyButton) new SceneBuilder(Settings, Buttons, Prefabs(), Scene).Get(typeof(BuyButton), c.transform, name + i);
            row.ProductType = type;
            row.gameObject.SetActive(type == BuyButton.TypeProduct.Normal);
            return row;
        }).ToList();

        /// <summary>
        /// A looping AudioSource child named after the field, holding the clip of that name, for
        /// the controller's music fields.
        /// </summary>
        private static AudioSource Music(Component owner, string name)
        {
            var source = new GameObject(name).AddComponent<AudioSource>();
            source.transform.SetParent(owner.transform, false);
            source.clip = Runtime.Clip(name, 60f);
            source.loop = true;
            return source;
        }

        /// <summary>Buttons that the scene wires to a method, by class: "Method", "Method:argument" or "Name=Method:argument".</summary>
        private static readonly Dictionary<string, string[]> Buttons = new Dictionary<string, string[]>
        {
            {"GameController", new[] {"Skip", "ContinueSkipButton=OnClickContinueSkip", "OnClickNotebook=NoteBookOnclick"}},
            {"FinalLevelDialog", new[] {"VideoButton=Video", "PhotoButton=Photo", "FatherButton=Father"}},
            {"NotebookDialog", new[] {"TakeButton=TakeOnClick"}},
            {"TownView", new[] {"PlayButton=PlayOnClick"}},
            {"ProgressController", new[] {"BackButton=BackOnClick"}},
            {"Adward", new[] {"=ShowDialog"}}, {"Lamp", new[] {"=OnClick"}},
            {"PhotographerView", new[] {"TakeAwayButton=PickPrize"}}, {"AdwardPhotographer", new[] {"=ShowDescription"}},
            {"SocialButtonProgress", new[] {"LoginIn"}}, {"InviteFriends", new[] {"ReturnCurrentButton=InviteOnClick"}}, {"InviteFriend", new[] {"InviteButton=InviteOnClick"}},
            {"BuyButton", new[] {"=OnClickBuy"}}, {"VideoAdvertisingDialog", new[] {"ShowVideo"}}, {"UniversalDialog", new[] {"Okey"}},
            {"LanguageDialog", Enumerable.Range(0, 6).Select(i => $"Language{i}=OnClickLanguage:{i}").ToArray()}, {"DailyBonusDialog", new[] {"TakeButton=TakeOnClick"}},
        };

        /// <summary>The main scene's objects that Initialized runs on, in the order the scripts need.</summary>
        private static readonly Type[] Initialized =
        {
            typeof(CacheController), typeof(Advertising), typeof(DialogController), typeof(MainApplication.Controllers.Friends.FriendsController),
            typeof(Podnos), typeof(Notebook), typeof(Inscriptions), typeof(BoardWithRope), typeof(Chef), typeof(Adwards), typeof(MapView),
            typeof(GameController), typeof(ProgressController), typeof(MainController),
        };

        /// <summary>
        /// Game calls this before it loads Load.
        /// </summary>
        public static void Register()
        {
            // The loading scene is only its LoadController under a new canvas; this builder has no
            // Root and no scene builder, so any singleton it reaches is made where it is asked
            // for.
            Runtime.RegisterScene(Load, () => new SceneBuilder(Settings, Buttons, Prefabs()).Get<LoadController>(Canvas()));
            // Main is built by BuildMain, which also sets Scene.
            Runtime.RegisterScene(Main, BuildMain);
        }

        private static Transform Canvas()
        {
            // Each scene builds on a canvas of its own, 1080 by 1920, with a Canvas component.
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            var rect = (RectTransform) canvas.transform;
            rect.anchoredPosition = new Vector2(540, 960);
            rect.sizeDelta = new Vector2(1080, 1920);
            return canvas.transform;
        }

        private static Dictionary<string, Func<GameObject>> Prefabs()
        {
            // Prefabs() inside the lambda runs only when a factory is called, so making the table
            // does not recurse; each call of a factory builds through Runtime.Prefab with a fresh
            // builder and a fresh table.
            return PrefabTypes.ToDictionary(p => p.Key, p => (Func<GameObject>) (() => Runtime.Prefab(() =>
            {
                // The prefab's type is looked up by simple name in the game assembly; First throws
                // when none matches.
                var type = SceneBuilder.GameAssembly.GetTypes().First(t => t.Name == p.Value);
                // Scene makes this a prefab builder whose singleton fields stay null; a null
                // parent leaves the prefab's root at the top.
                return new SceneBuilder(Settings, Buttons, Prefabs(), Scene).Get(type, null, p.Value).gameObject;
            })));
        }

        /// <summary>
        /// The main scene's builder, set by BuildMain; Rows, the map's countries and prefab
        /// builders read it.
        /// </summary>
        private static SceneBuilder Scene;

        private static void BuildMain()
        {
            var canvas = Canvas();
            // Root sends every singleton, wherever it is requested, straight under this canvas,
            // next to ApplicationController, which is made first.
            Scene = new SceneBuilder(Settings, Buttons, Prefabs()) {Root = canvas};
            var application = Scene.Get<ApplicationController>(canvas);
            // The map and the photographer cover the screens; they start hidden.
            foreach (var view in new[] {typeof(MapView), typeof(MainApplication.Views.Photographer.PhotographerView)})
                Scene.Get(view, canvas, view.Name).gameObject.SetActive(false);
            // The three screen controllers first, then every concrete, non-generic singleton of
            // the game assembly; Get returns those already made, so each exists once.
            foreach (var type in new[] {typeof(GameController), typeof(ProgressController), typeof(MainController)}.Concat(SceneBuilder.GameAssembly.GetTypes()
                         .Where(t => SceneBuilder.IsSingleton(t) && !t.IsAbstract && !t.IsGenericType)))
                Scene.Get(type, canvas, type.Name);
            // FindObjectOfType with true also finds inactive objects, such as the map hidden
            // above; a type not yet in the tree is made now, and the array keeps Initialized's
            // order.
            application.ObjectsInitialized = Initialized.Select(t => Object.FindObjectOfType(t, true) ?? Scene.Get(t, canvas, t.Name))
                .Select(c => ((Component) c).gameObject).ToArray();
            var screens = Scene.Get<ScreensController>(canvas);
            // The panels come from the three controllers' fields, filled when they were built:
            // main, progress, then game.
            screens.ScreenViews = new[] {Scene.Get<MainController>(canvas).ScreenViewMainPanel, Scene.Get<ProgressController>(canvas).ScreenProgressPanel,
                Scene.Get<GameController>(canvas).ScreenViewGamePanel};
            var game = Scene.Get<GameController>(canvas);
            // The GameController.ButtonsActivity setting is an empty list, so Fill makes nothing
            // for it; Find looks only at direct children, so HintOnClick, MixOnClick and Skip must
            // be buttons made straight under GamePanel.
            game.ButtonsActivity = new[] {"HintOnClick", "MixOnClick", "Skip"}.Select(b => game.GamePanel.transform.Find(b).GetComponent<Button>()).ToList();
            // All three panels start switched off.
            foreach (var view in screens.ScreenViews)
                view.gameObject.SetActive(false);
        }
    }
}
