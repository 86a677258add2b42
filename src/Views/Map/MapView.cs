/*
 * Drives a world map of countries and towns: it fills the town and country labels from localized
 * text, centers the map on a town when shown, and animates an airplane flight between two towns. A
 * flight builds one DOTween sequence. The sequence pans the content to the destination, zooms the
 * map out and back in, scales the airplane up and down and times the engine sounds. Every frame, a
 * Vectrosity line is redrawn from the start town and the airplane is placed over the Follow
 * transform. Initialized must run before the map is shown, because it supplies the localization
 * and analytics singletons that the other methods use.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Interfaces;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Math = System.Math;

namespace MainApplication.Views.Map
{
    public class MapView : MonoBehaviour, IInitialized
    {
        [Required, SceneObjectsOnly] public RectTransform MapRectTransform;
        public List<CountryMap> CountriesMap;
        [Required, SceneObjectsOnly] public RectTransform ContentRectTransform;
        [Required, SceneObjectsOnly] public RectTransform TownsRectTransform;
        [Required] public RectTransform AirRectTransform;
        [Required] public Texture LineTexture;
        /// <summary>
        /// Flight time is the distance divided by LengthStep, times StepTime, but never below
        /// MinTime. The distance is measured in the towns' local units.
        /// </summary>
        [BoxGroup("Settings")] public float LengthStep;
        [BoxGroup("Settings")] public float StepTime;
        [BoxGroup("Settings")] public float MinTime;
        [BoxGroup("Settings")] public float StepScale;
        [Required] public RectTransform GamepRectTransform;
        [Required] public RectTransform Follow;

        public Color LineColor;

        private VectorLine _vectorLine;
        private bool _dottedActivity;
        /// <summary>
        /// These hold the start town of the current flight. They are set before the sequence starts
        /// and read every frame by its update callback to anchor the line.
        /// </summary>
        private int _indexCountry;
        private int _indexTown;

        private Localized _localized;
        private Analytics _analytics;

#region UI

        public void ShowActive(int idCountryStart, int idTownStart, int idCountryFinish, int idTownFinish)
        {
            // Moving the content by the negative of the town's local position puts that town at
            // the origin of the content's parent, so the start town is centered when the map
            // opens.
            var position = -CountriesMap[idCountryStart].TownsMap[idTownStart].TownRectTransform.localPosition;
            ContentRectTransform.localPosition = position;
            _analytics.TrackEvent(Analytics.EventNames.MapScreen);

            gameObject.SetActive(true);
        }

        public void ShowMap(int idCountryStart, int idTownStart, int idCountryFinish, int idTownFinish, Action finish)
        {
            AirplaneFlight(idCountryStart, idTownStart, idCountryFinish, idTownFinish, finish);
        }

        public void HideActive()
        {
            gameObject.SetActive(false);
        }

#endregion

#region Engine methods

        void Start()
        {

        }

#endregion

#region Private Methods

        /// <summary>
        /// Returns the larger of two per-axis ratios: the map's half size over the room left
        /// between the point and the content edge. For example, halfWidthMap 500, halfWidthContent
        /// 1000 and pointX 600 give 500 / 400 = 1.25, and that value is returned if the Y ratio is
        /// smaller. The nearer a point lies to the content edge, the larger the result.
        /// </summary>
        private float ScaleMap(float halfWidthMap, float halfWidthContent, float pointX, float halfHeightMap, float halfHeightContent, float pointY)
        {
            var scaleX = halfWidthMap / (halfWidthContent - Mathf.Abs(pointX));
            var scaleY = halfHeightMap / (halfHeightContent - Mathf.Abs(pointY));

            return Math.Max(scaleX, scaleY);
        }

        private void AirplaneFlight(int idCountryStart, int idTownStart, int idCountryFinish, int idTownFinish, Action finish)
        {
            _indexCountry = idCountryStart;
            _indexTown = idTownStart;

            var direction = CountriesMap[idCountryFinish].TownsMap[idTownFinish].TownRectTransform.position -
                            CountriesMap[idCountryStart].TownsMap[idTownStart].TownRectTransform.position;

            // Subtracting 90 degrees turns the airplane's local +Y axis toward the direction of
            // travel. A finish town straight to the right gives atan2 = 0, so the airplane turns
            // -90 degrees.
            var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90;
            var rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            var startPosition = CountriesMap[idCountryStart].TownsMap[idTownStart].TownRectTransform.localPosition;
            var finishPosition = CountriesMap[idCountryFinish].TownsMap[idTownFinish].TownRectTransform.localPosition;
            var distance = (float) Math.Sqrt(Math.Pow(startPosition.x - finishPosition.x, 2) + Math.Pow(startPosition.y - finishPosition.y, 2));
            // Example: a distance of 800 with LengthStep 100 and StepTime 0.5 gives 4 seconds. A
            // distance of 200 gives 1 second, which is raised to MinTime if MinTime is larger.
            var duration = (distance / LengthStep) * StepTime;
            if (duration < MinTime)
            {
                duration = MinTime;
            }

            _vectorLine = new VectorLine("Path", new List<Vector3>(), LineTexture, 12f, LineType.Continuous)
            {
                color = LineColor,
                textureScale = 1.0f
            };

            // The line is emptied and drawn once, then given two points, because the update
            // callback overwrites indices 0 and 1 and needs both to exist.
            _vectorLine.points3.Clear();
            _vectorLine.Draw();
            _vectorLine.points3.Add(startPosition);
            _vectorLine.points3.Add(startPosition);

            // The map starts at scale 3, and the airplane starts invisible at scale zero.
            MapRectTransform.localScale = Vector3.one * 3;
            AirRectTransform.eulerAngles = rotation.eulerAngles;
            AirRectTransform.localScale = Vector3.zero;

            var halfWidthMap = MapRectTransform.rect.width / 2;
            var halfHeightMap = MapRectTransform.rect.height / 2;

            var halfWidthContent = ContentRectTransform.rect.width / 2;
            var halfHeightContent = ContentRectTransform.rect.height / 2;

            var finishScale = ScaleMap(halfWidthMap, halfWidthContent, finishPosition.x, halfHeightMap, halfHeightContent, finishPosition.y);
            var startScale = ScaleMap(halfWidthMap, halfWidthContent, startPosition.x, halfHeightMap, halfHeightContent, startPosition.y);
            var scale = Math.Max(finishScale, startScale);

            // scaleMax is the scale at which the distance between the towns fills the map on its
            // tighter axis. The 0.01 floor stops a division by zero when the towns share an x or y
            // value. Example: a 1000 by 600 map with dx 400 and dy 100 gives min(2.5, 6) = 2.5, so
            // a ScaleMap result of 1.25 is raised to 2.5 and stays under the cap of 3.
            var scaleMax = Math.Min(MapRectTransform.rect.width / Math.Max(0.01f, Math.Abs(startPosition.x - finishPosition.x)), MapRectTransform.rect.height / Math.Max(0.01f, Math.Abs(startPosition.y - finishPosition.y)));
            scale = Math.Min(3, Math.Max(scale, scaleMax));

            var zoomDuration = duration * 0.5f;

            var soundController = UnitySingleton<SoundsController>.Instance;
            soundController.Play(Sounds.SoundType.SfxAirPlaneUp);
            Sound flySound = null;

            var sequence = DOTween.Sequence();
            // Panning spans the whole duration. The zoom moves to scale over the first half and
            // back to 3 over the second half, so the map is furthest out at mid-flight.
            sequence.Append(ContentRectTransform.DOLocalMove(-finishPosition, duration).SetEase(Ease.InOutSine));
            sequence.Join(MapRectTransform.DOScale(new Vector3(scale, scale, 1.0f), zoomDuration).SetEase(Ease.OutCubic));
            sequence.Insert(zoomDuration, MapRectTransform.DOScale(new Vector3(3, 3, 1.0f), zoomDuration).SetEase(Ease.InCubic));
            // The airplane grows over the first second whatever the flight length. The looping fly
            // sound starts at 0.7 seconds.
            sequence.Insert(0, AirRectTransform.DOScale(Vector3.one * 3, 1).SetEase(Ease.OutQuart));
            var lengthSound = UnitySingleton<Sounds>.Instance.LengthSounds(Sounds.SoundType.SfxAirPlaneUp);
            sequence.InsertCallback(0.7f, () =>
            {
                flySound = soundController.PlaySound(Sounds.SoundType.SfxAirPlaneFly, true);
            });
            // At this point Duration(true) is the longest of the tweens above. The landing sound
            // and the one-second shrink therefore both finish at the sequence's end, and the
            // shrink does not lengthen it.
            sequence.InsertCallback(sequence.Duration(true) - 1, () =>
            {
                soundController.Play(Sounds.SoundType.SfxAirplaneDown);
            });
            sequence.Insert(sequence.Duration(true) - 1, AirRectTransform.DOScale(Vector3.zero, 1).SetEase(Ease.InQuart));
            // The fly loop stops 0.3 seconds into the landing, and never before it starts at 0.7
            // seconds, so a short flight does not leave it looping. The null check covers sounds
            // that are off.
            sequence.InsertCallback(Math.Max(0.7f, sequence.Duration(true) - 1 + 0.3f), () =>
            {
                if (flySound != null)
                {
                    flySound.Stop();
                }
            });
            sequence.OnUpdate(() =>
            {
                // Each frame, the airplane is placed at the center of Follow's bounds, expressed
                // relative to GamepRectTransform.
                var anchorPos = RectTransformUtility.CalculateRelativeRectTransformBounds(GamepRectTransform, Follow).center;
                AirRectTransform.anchoredPosition = anchorPos;

                // The line runs from the start town's world position to the world origin and is
                // redrawn every frame.
                _vectorLine.points3[0] = CountriesMap[_indexCountry].TownsMap[_indexTown].TownRectTransform.position;
                _vectorLine.points3[1] = Vector3.zero;
                _vectorLine.Draw();
            });
            sequence.OnComplete(() =>
            {
                // finish runs first. Then the line is emptied and the Canvas above the line's
                // object is destroyed.
                if (finish != null)
                {
                    finish();
                }

                _vectorLine.points3.Clear();
                _vectorLine.Draw();
                Destroy(_vectorLine.rectTransform.gameObject.GetComponentInParent<Canvas>().gameObject);
            });
        }

        private List<Vector3> GenerationPositions(Vector3 startPositions, Vector3 finishPositions, float length)
        {
            var positions = new List<Vector3>()
            {
                finishPositions,
            };

            return positions;
        }

        public void LoadOrUpdate()
        {
            // Labels are matched by index. CountriesMap must follow the order of CountriesGame and
            // hold at least as many entries, and each TownsMap must hold at least as many towns.
            // Country labels may be null, but town labels may not. Every call rewrites all labels
            // from the current localization, so it can be repeated.
            var countries = Singleton<Countries>.Instance.CountriesGame;

            for (var i = 0; i < countries.Count; ++i)
            {
                if (CountriesMap[i].CountryNameText != null)
                {
                    CountriesMap[i].CountryNameText.text = _localized.GetLanguageText(countries[i].Code);
                }

                for (var j = 0; j < countries[i].Towns.Count; ++j)
                {
                    CountriesMap[i].TownsMap[j].TownNameText.text = _localized.GetLanguageText(countries[i].Towns[j].Key);
                }
            }
        }
        /// <summary>
        /// _localized must be set before LoadOrUpdate reads it. _analytics is needed later by
        /// ShowActive.
        /// </summary>
        public void Initialized()
        {
            _localized = Singleton<Localized>.Instance;
            LoadOrUpdate();

            _analytics = Singleton<Analytics>.Instance;
        }

#endregion
    }
}
