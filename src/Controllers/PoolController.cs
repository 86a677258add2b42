/*
 * Holds the prefabs and starting counts for a set of object pools and builds the pools on demand.
 * Each prefab asset and its count are set in the Inspector under a box group. CreatedPool passes
 * each prefab, the shared PoolPanelDefault and the matching count to one pool's constructor. It
 * stores each result in a public field that other code reads through the singleton.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using MainApplication.Models.Pool;
using MainApplication.Models.Singletons;

namespace MainApplication.Controllers
{
    public class PoolController : UnitySingleton<PoolController>
    {
        /// <summary>
        /// This scene panel is passed as the second argument to every pool, so all pools share it.
        /// </summary>
        [SceneObjectsOnly, Required]
        public RectTransform PoolPanelDefault;
        #region Letter
        /// <summary>
        /// BoxGroup draws a prefab and its count together in one labelled Inspector box; AssetsOnly
        /// limits the prefab to project assets, and Required flags it when empty.
        /// </summary>
        [BoxGroup("Letter", true, false)]
        [AssetsOnly, Required]
        public GameObject Letter;
        /// <summary>
        /// Passed unchanged as the third constructor argument of LettersPool; each other Count
        /// field does the same for its own pool.
        /// </summary>
        [BoxGroup("Letter", true, false)]
        public int CountLettersCreateDefault;
        #endregion
        #region WrapLetter
        [BoxGroup("WrapLetter", true, false)]
        [AssetsOnly, Required]
        public GameObject BoxLetter;
        [BoxGroup("WrapLetter", true, false)]
        public int CountBoxLettersDefault;
        #endregion
        #region CountriesView
        [BoxGroup("CountriesView", true, false)]
        [AssetsOnly, Required]
        public GameObject CountryView;
        [BoxGroup("CountriesView", true, false)]
        public int CountCountriesViewDefault;
        #endregion
        #region TownsView
        [BoxGroup("TownsView", true, false)]
        [AssetsOnly, Required]
        public GameObject TownView;
        [BoxGroup("TownsView", true, false)]
        public int CountTownsViewDefault;
        #endregion
        #region ComponentsPizza
        [BoxGroup("ComponentsPizza", true, false)]
        [AssetsOnly, Required]
        public GameObject ComponentPizza;
        [BoxGroup("ComponentsPizza", true, false)]
        public int CountComponentsPizzaDefault;
        #endregion
        #region Friends
        [BoxGroup("Friends", true, false)]
        [AssetsOnly, Required]
        public GameObject Friend;
        [BoxGroup("Friends", true, false)]
        public int CountFriendsDefault;
        #endregion
        #region FlyingEnergy
        [BoxGroup("FlyingEnergy", true, false)]
        [AssetsOnly, Required]
        public GameObject FlyingEnergy;
        [BoxGroup("FlyingEnergy", true, false)]
        public int CountFlyingEnergyDefault;
        #endregion
        #region Hint
        [BoxGroup("Hint", true, false)]
        [AssetsOnly, Required]
        public GameObject Hint;
        [BoxGroup("Hint", true, false)]
        public int CountHintDefault;
        #endregion
        #region Inscriptions
        [BoxGroup("Inscriptions", true, false)]
        [AssetsOnly, Required]
        public GameObject Inscription;
        [BoxGroup("Inscriptions", true, false)]
        public int CountInsriptionsDefault;
        #endregion
        #region NoteList
        [BoxGroup("NoteList", true, false)]
        [AssetsOnly, Required]
        public GameObject NoteListGameObject;
        [BoxGroup("NoteList", true, false)]
        public int CountNoteListDefault;
        #endregion
        #region FireWork
        [BoxGroup("FireWork", true, false)]
        [AssetsOnly, Required]
        public GameObject EffectsGameObject;
        [BoxGroup("FireWork", true, false)]
        public int CountEffectsDefault;
        #endregion
        #region InvitesFrineds
        [BoxGroup("InvitesFrineds", true, false)]
        [AssetsOnly, Required]
        public GameObject InviteFrineGameObject;
        [BoxGroup("InvitesFrineds", true, false)]
        public int CountInvitesFriendsDefault;
        #endregion
        #region SoundsPool
        [BoxGroup("SoundsPool", true, false)]
        [AssetsOnly, Required]
        public GameObject SoundGameObject;
        [BoxGroup("SoundsPool", true, false)]
        public int CountSoundsDefault;
        #endregion

        #region SpicesPool
        /// <summary>
        /// The spice prefab and count are drawn in the same Inspector box as the sound fields,
        /// because they use that group's name.
        /// </summary>
        [BoxGroup("SoundsPool", true, false)]
        [AssetsOnly, Required]
        public GameObject SpiceGameObject;
        [BoxGroup("SoundsPool", true, false)]
        public int CountSpicesDefault;
        #endregion

        /// <summary>
        /// CreatedPool fills these fields and replaces each of them on every call, so code that
        /// kept an earlier pool still holds the old instance.
        /// </summary>
        public LettersPool LettersPool;
        public BoxLettersPool BoxLettersPool;
        public CountriesViewsPool CountriesViewsPool;
        public TownsViewsPool TownsViewsPool;
        public ComponentsPizzaPool ComponentsPizzaPool;
        public FriendsPool FriendsPool;
        public FlyingEnergiesPool FlyingEnergiesPool;
        public HintsPool HintsPool;
        public InscriptionsPool InscriptionsPool;
        public NoteListPool NoteListPool;
        public EffectsPool EffectsPool;
        public InvitesFriendsPool InvitesFriendsPool;
        public SoundsPool SoundsPool;
        public SpicesPool SpicesPool;

        /// <summary>
        /// Must run before any code reads the pool fields. Pools are built in field order, from
        /// letters to spices, so if a constructor throws, the fields after it keep their previous
        /// values.
        /// </summary>
        public void CreatedPool()
        {
            // For example, a CountLettersCreateDefault of 30 gives LettersPool(Letter,
            // PoolPanelDefault, 30).
            LettersPool = new LettersPool(Letter, PoolPanelDefault, CountLettersCreateDefault);
            BoxLettersPool = new BoxLettersPool(BoxLetter, PoolPanelDefault, CountBoxLettersDefault);
            CountriesViewsPool = new CountriesViewsPool(CountryView, PoolPanelDefault, CountCountriesViewDefault);
            TownsViewsPool = new TownsViewsPool(TownView, PoolPanelDefault, CountTownsViewDefault);
            ComponentsPizzaPool = new ComponentsPizzaPool(ComponentPizza, PoolPanelDefault, CountComponentsPizzaDefault);
            FriendsPool = new FriendsPool(Friend, PoolPanelDefault, CountFriendsDefault);
            FlyingEnergiesPool = new FlyingEnergiesPool(FlyingEnergy, PoolPanelDefault, CountFlyingEnergyDefault);
            HintsPool = new HintsPool(Hint, PoolPanelDefault, CountHintDefault);
            InscriptionsPool = new InscriptionsPool(Inscription, PoolPanelDefault, CountInsriptionsDefault);
            NoteListPool = new NoteListPool(NoteListGameObject, PoolPanelDefault, CountNoteListDefault);
            EffectsPool = new EffectsPool(EffectsGameObject, PoolPanelDefault, CountEffectsDefault);
            InvitesFriendsPool = new InvitesFriendsPool(InviteFrineGameObject, PoolPanelDefault, CountInvitesFriendsDefault);
            SoundsPool = new SoundsPool(SoundGameObject, PoolPanelDefault, CountSoundsDefault);
            SpicesPool = new SpicesPool(SpiceGameObject, PoolPanelDefault, CountSpicesDefault);
        }
    }
}
