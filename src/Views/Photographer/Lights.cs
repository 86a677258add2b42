/*
 * Switches the stage lighting as a group: Show passes the shared Colors list to every projector,
 * plays the dust particles and activates LightChef. Hide turns each of these back off, stopping
 * the particles last.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.Photographer
{
    public class Lights : MonoBehaviour
    {
        [Required, SceneObjectsOnly] public Projector[] Projectors;
        [Required] public List<Color> Colors;
        public GameObject LightChef;
        [Required] public ParticleSystem DustingsParticleSystem;

        public void Show()
        {
            foreach (var projector in Projectors)
            {
                projector.Show(Colors);
            }
            DustingsParticleSystem.Play();
            LightChef.SetActive(true);
        }

        public void Hide()
        {
            foreach (var projector in Projectors)
            {
                projector.Hide();
            }
            LightChef.SetActive(false);
            DustingsParticleSystem.Stop();
        }
    }
}
