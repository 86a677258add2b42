/*
 * Fills one dialog with either an award's picture, title and country-based description, or the
 * lamp's picture and texts, and plays a notification sound as it pops in. Set or SetLamp is called
 * before Show.
 */
using System.Collections.Generic;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static MainApplication.Models.Sounds;

namespace MainApplication.Views.Dialogs
{
    /// <summary>
    /// Describes a shelf award (won for a country, so award i belongs to country i) or the lamp.
    /// </summary>
    public class DescriptionAdwardDialog : Dialog
    {
        [Required] public Image Image;
        [Required] public TextMeshProUGUI TitleText;
        [Required] public TextMeshProUGUI BodyText;
        public List<Sprite> AdwardsSprites;
        public Sprite LampSprite;

        public override void Show()
        {
            SoundsController.Play(SoundType.PopUpNotification);
            base.Show();
        }

        public void Set(Adwards.AdwardType adwardType)
        {
            var localized = Singleton<Localized>.Instance;
            // The award's enum value is also used as the country index, so the country list and
            // AdwardsSprites must follow the enum's order. A value past either list's end throws.
            var country = Singleton<Countries>.Instance.CountriesGame[(int) adwardType];
            Image.sprite = AdwardsSprites[(int) adwardType];
            // The title key is built from the enum member's name, so renaming a member needs a
            // matching localized key.
            TitleText.text = localized.GetLanguageText("adward_" + adwardType);
            // The localized country name fills the {0} slot of the shared description template.
            BodyText.text = string.Format(localized.GetLanguageText("adward_description"),
                localized.GetLanguageText(country.Code));
        }

        public void SetLamp()
        {
            var localized = Singleton<Localized>.Instance;
            Image.sprite = LampSprite;
            TitleText.text = localized.GetLanguageText("lamp_title");
            BodyText.text = localized.GetLanguageText("lamp_description");
        }
    }
}
