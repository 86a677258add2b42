/*
 * Alternates between two table panels, sliding the newly shown one in from one side while the
 * previous one slides out to the other. _index records which panel is visible and is shared by
 * ShowPanel, Clear and the elements accessor.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MainApplication.Controllers;
using static MainApplication.Models.Sounds;
using MainApplication.Models.Singletons;
using UnityEngine;


namespace MainApplication.Views.Game
{
    public class TablePanel : MonoBehaviour
    {
        public List<RectTransform> PanelRectTransforms;
        public List<RectTransform> PanelElementsRectTransforms;

        public List<Vector2> LeftAndRightPositions;


        /// <summary>
        /// Gives the elements of the panel the next ShowPanel brings in: with _index -1 or 1 it
        /// gives entry 0, with 0 it gives entry 1.
        /// </summary>
        public RectTransform CurrentPanelElementsRectTransform => PanelElementsRectTransforms[_index == 0 ? 1 : 0];
        
        
        /// <summary>
        /// -1 means no panel shown yet; otherwise 0 or 1, the visible panel.
        /// </summary>
        private int _index = -1;
        
        
        
        public void ShowPanel(Action finish)
        {
            // The first call after start or Clear shows panel 0 at once, without sound or slide.
            if (_index == -1)
            {
                _index = 0;
                PanelRectTransforms[0].gameObject.SetActive(true);
                finish?.Invoke();
            }
            else
            {
                
                var rightRectTransform = PanelRectTransforms[_index];
                _index = _index == 0 ? 1 : 0;
                
                var leftRectTransform = PanelRectTransforms[_index];
                // The incoming panel starts at the first position and slides to the origin while
                // the outgoing one slides to the second position, both over 0.7 seconds.
                leftRectTransform.anchoredPosition = LeftAndRightPositions[0];
                leftRectTransform.gameObject.SetActive(true);

                SoundsController.Instance.Play(SoundType.SfxClothChange);
                
                DOTween.Sequence()
                    .Append(rightRectTransform.DOAnchorPos(LeftAndRightPositions[1], .7f))
                    .Join(leftRectTransform.DOAnchorPos(Vector2.zero, .7f))
                    .AppendCallback(() =>
                    {
                        // The outgoing panel is hidden only once both slides end, then the caller
                        // is notified.
                        rightRectTransform.gameObject.SetActive(false);
                        finish?.Invoke();
                    })
                    .SetEase(Ease.InOutQuart);
            }
        }
        
        
        public void Clear()
        {
            _index = -1;
            foreach (var rectTransform in PanelRectTransforms)
            {
                rectTransform.gameObject.SetActive(false);
                // Positions return to the origin so a later first show needs no slide.
                rectTransform.anchoredPosition = Vector2.zero;
            }
        }

        
        
    }
}
