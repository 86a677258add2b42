/*
 * Shows the end-of-level screen: a copy of the finished pizza, the town, level progress, and a
 * counter of reward hints that a rewarded video or a share can raise. SetDialog must run after
 * Initialized, because it reads the store and the advertising singleton, and it queues the
 * progress-bar animation for when showing finishes. Video and Photo each go through DoJump, which
 * raises _gratuity (by multiplying in the first game, by adding otherwise) and animates the
 * counter. Father then flies the hints to the money point in batches of five, credits them to
 * Prefs.Hints and closes the dialog. Until Father has begun, the Close override does nothing.
 */
using System;
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using static MainApplication.Models.Sounds;
using MainApplication.Utils.Share;
using MainApplication.Views.Dialogs.Bonus;
using MainApplication.Views.Game.PizzaCooking;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Dialogs
{
	public class FinalLevelDialog : Dialog
	{
		/// <summary>
		/// Position and scale given to the cloned pizza on the platter.
		/// </summary>
		public Vector2 AnchoredPosition;
		public Vector3 Scale;

		[Required]
		public TextMeshProUGUI IncreaseFotoText;

		[Required]
		public TextMeshProUGUI IncreaseVideoText;

		[Required]
		public RectTransform PlatterRectTransform;

		[Required]
		public Button VideoButton;

		[Required]
		public RectTransform VideoGratuityRectTransform;

		[Required]
		public RectTransform VideoSuccesRectTransform;

		/// <summary>
		/// Restored by SetDialog, since DoJump jumps and shrinks the video tile away from it;
		/// PhotoGratuityDefaultPosition does the same for the photo tile.
		/// </summary>
		public Vector2 VideoGratuityDefaultPosition;

		[Required]
		public Button PhotoButton;

		[Required]
		public RectTransform PhotoGratuityRectTransform;

		[Required]
		public RectTransform PhotoSuccesRectTransform;

		public Vector2 PhotoGratuityDefaultPosition;

		[Required]
		public RectTransform GravityImageRectTransform;

		[Required]
		public Image ProgressImage;

		[Required]
		public CanvasGroup HintsGratuityCanvasGroup;

		[Required]
		public RectTransform OutPointRectTransformp;

		[Required]
		public RectTransform ParentForCoinsMoveRectTransform;

		[Required]
		public Button FatherButton;

		/// <summary>
		/// Multipliers applied in the first game; AddFoto and AddVideo below are the amounts added
		/// in later games.
		/// </summary>
		public int IncreaseFoto;
		public int IncreaseVideo;

		public int AddFoto;
		public int AddVideo;

		[Required]
		public RectTransform SuccesProggressRectTransform;

		[Required]
		public TextMeshProUGUI TownText;

		[Required]
		public TextMeshProUGUI CurrentLevelSuccesText;

		[Required]
		public TextMeshProUGUI GratuityText;

		private Action _father;
		/// <summary>
		/// Set when Father starts; it blocks repeat clicks and is the only thing that lets Close
		/// through.
		/// </summary>
		private bool _fatherOnClick;

		private Models.Store _store;
		/// <summary>
		/// Hints still to be credited; Father's landings count it down to 0, then it is pushed to
		/// -1.
		/// </summary>
		private int _gratuity;
		private RectTransform _pointMoney;

		private UiMoneyView _uiMoneyView;
		private ShareManager _shareManager;

		private PizzaView _pizzaView;
		private bool _firstGame;

		private PizzaView _newPizza;

		private Advertising _advertising;
		/// <summary>
		/// True after the first share, so later shares give no further bonus.
		/// </summary>
		private bool _share;

		public void SetDialog(PizzaView pizzaView, int idCountry, string town, int currentLevel, int countLevel,
			Action farther, UiMoneyView uiMoneyView, RectTransform pointMoney, bool firstGame)
		{
			ActivitySoundClose = false;

			// The money view is moved under the dialog background while showing; Father's finish
			// puts it back with ReturnDefaultParent.
			EventShowStart += () => { uiMoneyView.SetParent(BackgroundRt, false); };

			_pointMoney = pointMoney;
			ReactionPlayer = true;
			_father = farther;
			_pizzaView = pizzaView;
			_firstGame = firstGame;

			string increaseFotoText, increaseVideoText;

			// First game: rewards multiply the store's gratuity, labelled X. Otherwise they add to
			// a start of 0, labelled +, and the counter stays hidden until DoJump fades it in.
			if (_firstGame)
			{
				increaseFotoText = string.Format("X{0}", IncreaseFoto);
				increaseVideoText = string.Format("X{0}", IncreaseVideo);
			}
			else
			{
				increaseFotoText = string.Format("+{0}", AddFoto);
				increaseVideoText = string.Format("+{0}", AddVideo);
				HintsGratuityCanvasGroup.alpha = 0;
			}

			IncreaseFotoText.text = increaseFotoText;
			IncreaseVideoText.text = increaseVideoText;

			// The pizza is cloned, so the passed view is not reparented; Clear destroys the clone.
			_newPizza = Instantiate(_pizzaView);
			_newPizza.PizzaRectTransform.SetParent(PlatterRectTransform);
			_newPizza.PizzaRectTransform.anchoredPosition = AnchoredPosition;
			_newPizza.PizzaRectTransform.localScale = Scale;


			// A TextMeshPro sprite tag named by the country id, followed by the town name.
			TownText.text = string.Format("<sprite name=\"{0}\">{1}", idCountry, town);
			// Example: currentLevel 7 with countLevel 5 shows 2/5.
			CurrentLevelSuccesText.text = string.Format("{0}/{1}", currentLevel % countLevel, countLevel);

			_gratuity = _firstGame ? _store.Gratuity : 0;
			GratuityText.text = _gratuity.ToString();
			// Example: currentLevel 2 of 5 starts at 0.4, and the show-finish animation below
			// raises it to 0.6.
			ProgressImage.fillAmount = 1f / countLevel * currentLevel;

			VideoGratuityRectTransform.anchoredPosition = VideoGratuityDefaultPosition;
			VideoGratuityRectTransform.localScale = Vector3.one;
			FatherButton.enabled = PhotoButton.enabled = VideoButton.enabled = true;

			PhotoGratuityRectTransform.anchoredPosition = PhotoGratuityDefaultPosition;
			PhotoGratuityRectTransform.localScale = Vector3.one;

			IncreaseFotoText.rectTransform.localScale = Vector3.one;
			IncreaseVideoText.rectTransform.localScale = Vector3.one;

			VideoSuccesRectTransform.gameObject.SetActive(false);
			VideoSuccesRectTransform.localScale = Vector3.zero;

			PhotoSuccesRectTransform.gameObject.SetActive(false);
			PhotoSuccesRectTransform.localScale = Vector3.zero;

			// The video option appears only if a rewarded video is already loaded.
			VideoButton.gameObject.SetActive(_advertising.IsLoadRewardedVideo());

			EventShowFinish += () =>
			{
				var finalFill = 1f / countLevel * (currentLevel + 1);

				DOTween.Sequence()
					.Insert(0.5f, ProgressImage.DOFillAmount(finalFill, 0.3f))
					.InsertCallback(0.65f, () =>
					{
						SoundsController.Play(SoundType.SfxProgressBarClick);
						// The label steps to the next level, e.g. 2/5 to 3/5, partway through the
						// 0.3 s fill.
						CurrentLevelSuccesText.text = string.Format("{0}/{1}", currentLevel % countLevel + 1,
							countLevel);
					})
					.AppendCallback(() =>
					{
						// On the last level of the set, the label is swapped for the success
						// badge, which pops to 1.1 and back.
						if (countLevel == currentLevel + 1)
						{
							Effects.Play(Effects.TypeEffects.Two, ProgressImage.rectTransform);
							CurrentLevelSuccesText.gameObject.SetActive(false);
							SuccesProggressRectTransform.gameObject.SetActive(true);
							SoundsController.Play(SoundType.SfxProgressBarComplete);
							SuccesProggressRectTransform.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() =>
							{
								SuccesProggressRectTransform.DOScale(Vector3.one, 0.01f);
							});
						}
					});
			};
			_uiMoneyView = uiMoneyView;
		}

		public override void Initialized()
		{
			base.Initialized();
			// SetDialog reads _store and _advertising, so it depends on this having run.
			_store = UnitySingleton<Models.Store>.Instance;
			_shareManager = Singleton<ShareManager>.Instance;
			_advertising = UnitySingleton<Advertising>.Instance;
		}

		public override void Show()
		{
			SoundsController.Play(SoundType.PopUpWin);

			base.Show();
		}

		public void Father()
		{
			if (_fatherOnClick)
				return;

			_fatherOnClick = true;

			FatherButton.enabled = PhotoButton.enabled = VideoButton.enabled = false;

			SoundsController.Play(SoundType.BNext);

			var poolController = UnitySingleton<PoolController>.Instance;
			var prefs = Singleton<Prefs>.Instance;

			if (_firstGame)
			{
				// The store's gratuity is reported only in the first game, where it seeded
				// _gratuity.
				Singleton<Analytics>.Instance.TrackHintsAmountChanges(true, _store.Gratuity,
					Analytics.ResouceItemTypes.Tip, Analytics.ResouceItemTypes.Tip.ToString());
			}

			// One flight per five hints, rounded up. Example: _gratuity 12 gives 2 full flights
			// plus 1 for the remainder 2, and the landings credit 5, 5 and 2.
			var flightCount = _gratuity / 5;

			if (_gratuity % 5 != 0)
				flightCount++;

			// Returns the money view, registers _father to run once closing finishes, then calls
			// base.Close directly, skipping this class's override.
			Action finish = () =>
			{
				_uiMoneyView.ReturnDefaultParent();
				EventCloseFinish += _father;
				base.Close(false);
			};

			if (flightCount > 0)
			{
				// Launches are spread over 0.5 s; for 3 flights they start at 0, about 0.167 and
				// about 0.333 s.
				var flightInterval = 0.5f / flightCount;

				var delay = 0f;

				// The counter fades out from the second launch until the last one.
				DOTween.Sequence()
					.Insert(flightInterval, HintsGratuityCanvasGroup.DOFade(0, flightInterval * (flightCount - 1)));

				for (var i = 0; i < flightCount; i++)
				{
					DOTween.Sequence()
						.InsertCallback(delay, () =>
						{
							// Each flight takes a pooled hint, places it on the gratuity image,
							// pops it toward the out point with a small random sideways offset,
							// then jumps it onto the money point.
							var hint = poolController.HintsPool.Pop();

							hint.HintRectTransform.SetParent(ParentForCoinsMoveRectTransform, false);
							hint.HintRectTransform.position = GravityImageRectTransform.position;

							SoundsController.Play(Hint.SoundsTypesFly[UnityEngine.Random.Range(0, Hint.SoundsTypesFly.Count)]);
							SoundsController.Play(Hint.SoundsHintStart[UnityEngine.Random.Range(0, Hint.SoundsHintStart.Count)]);

							DOTween.Sequence().Append(hint.HintCanvasGroup.DOFade(1, 0.15f))
								.Join(hint.HintRectTransform.DOScale(Vector3.one, 0.15f))
								.Join(hint.HintRectTransform.DOMove(
									OutPointRectTransformp.position + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 0f, 0f), 0.25f))
								.AppendCallback(() =>
								{
									var jumpPower = UnityEngine.Random.Range(-3f, -1f);

									DOTween.Sequence()
										.Append(hint.HintRectTransform.DOJump(_pointMoney.position, jumpPower, 1, 0.7f))
										.AppendCallback(()=> SoundsController.Play(Hint.SoundsHintFinish[UnityEngine.Random.Range(0, Hint.SoundsHintFinish.Count)]))
										.Join(hint.HintRectTransform.DOScale(hint.HintRectTransform.localScale * 1.5f,
											0.1f))
										.Join(_pointMoney.DOScale(Vector3.one * 1.1f, 0.1f))
										.AppendCallback(() =>
										{
											// Each landing credits at most 5 hints and subtracts
											// them from _gratuity. Once _gratuity reaches 0, every
											// flight has landed.
											var fullBatch = _gratuity >= 5;
											prefs.Hints += fullBatch ? 5 : _gratuity;
											_gratuity -= fullBatch ? 5 : _gratuity;
											Effects.Play(Effects.TypeEffects.Two, _pointMoney);
										})
										.Append(hint.HintRectTransform.DOScale(Vector3.zero, 0.2f))
										.Join(_pointMoney.DOScale(Vector3.one, 0.2f))
										.Join(hint.HintCanvasGroup.DOFade(0, 0.2f))
										.AppendCallback(() =>
										{
											poolController.HintsPool.Push(hint);

											if (_gratuity == 0)
											{
												// Pushing _gratuity to -1 means no later callback
												// sees 0 again, so finish runs only once.
												_gratuity--;
												finish.Invoke();
											}
										});
								});
						});

					delay += flightInterval;
				}
			}
			else
			{
				// With no hints to give, the dialog closes right away.
				finish.Invoke();
			}
		}

		public void Video()
		{
			// Disabled before the ad starts; SetDialog re-enables it.
			VideoButton.enabled = false;

			SoundsController.Play(SoundType.Ads);
			Singleton<Analytics>.Instance.TrackEvent(Analytics.EventNames.FinalDialogRewardedVideo);

			_advertising.ShowRewardedVideo(() =>
			{
				DoJump(VideoGratuityRectTransform, IncreaseVideoText.rectTransform, _firstGame ? IncreaseVideo : AddVideo,
					VideoSuccesRectTransform, false);
			});
		}

		private void DoJump(RectTransform rectTransform, RectTransform textRectTransform, int increase, RectTransform succesRectTransform, bool share)
		{
			// A counter at 0 is hidden outside the first game, so it fades in once the tile lands.
			var showGratuityHints = _gratuity == 0;

			var startGratuity = _gratuity;
			var oldGratuity = _gratuity;

			// Example: in a first game, 3 times 2 gives 6; in a later game, 0 plus 4 gives 4. A
			// first game that starts at 0 stays at 0.
			if (_firstGame)
				_gratuity *= increase;
			else _gratuity += increase;

			// oldGratuity now holds the gain (3 in the first example) and is tracked only when
			// positive.
			oldGratuity = _gratuity - oldGratuity;

			if (oldGratuity > 0)
			{
				var itemType = share ? Analytics.ResouceItemTypes.Share : Analytics.ResouceItemTypes.VideoFinal;
				Singleton<Analytics>.Instance.TrackHintsAmountChanges(true, oldGratuity,  itemType, itemType.ToString());
			}

			SoundsController.Play(SoundType.WpSfxCoins2XTo);

			// The tile jumps into the gratuity image while its label shrinks, the image pulses,
			// and the number counts up from startGratuity to the new value over 0.5 s. Then the
			// success badge appears and pops.
			DOTween.Sequence()
				.Append(rectTransform.DOJump(GravityImageRectTransform.position, -1f, 1, 0.3f))
				.Join(textRectTransform.DOScale(Vector3.zero, 0.15f))
				.AppendCallback(() =>
				{
					SoundsController.Play(SoundType.WpSfxCoins2X);

					if (showGratuityHints)
						HintsGratuityCanvasGroup.DOFade(1, 0.1f);
				})
				.Append(rectTransform.DOScale(Vector3.zero, 0.1f))
				.Append(GravityImageRectTransform.DOScale(Vector3.one * 1.1f, 0.1f))
				.Append(GravityImageRectTransform.DOScale(Vector3.one, 0.1f))
				.Append(DOTween.To(x =>
					{
						// The tween value is cast to int, so the text shows whole numbers only.
						GratuityText.text = ((int) x).ToString();
					}, startGratuity, _gratuity, 0.5f)
					.SetEase(Ease.Linear))
				.AppendCallback(() =>
					{
						succesRectTransform.gameObject.SetActive(true);
						SoundsController.Play(SoundType.SfxProgressBarComplete);
						Effects.Play(Effects.TypeEffects.Two, succesRectTransform);
					})
				.Append(succesRectTransform.DOScale(Vector3.one * 1.1f, 0.1f))
				.Append(succesRectTransform.DOScale(Vector3.one, 0.01f));
		}

		public void Photo()
		{
			SoundsController.Play(SoundType.BShare);

			DOTween.Sequence().InsertCallback(0.3f, () =>
			{
				// Clones the pizza into the share view, asks friends with its camera, then clears
				// the share view.
				Action page = () =>
				{
					var pizzaShare = UnitySingleton<PizzaShare>.Instance;
					pizzaShare.SetPizza(Instantiate(_pizzaView));
					_shareManager.AskFriends(pizzaShare.SharePizzaCamera);
					pizzaShare.Clear();
				};

				// Only the first share grants the photo bonus; later ones share again and track a
				// separate event.
				if (_share)
				{
					Singleton<Analytics>.Instance.TrackEvent(Analytics.EventNames.DoubleFinalDialogShare);
					page.Invoke();
				}
				else
				{
					_share = true;
					Singleton<Analytics>.Instance.TrackEvent(Analytics.EventNames.FinalDialogShare);
					page.Invoke();
					DoJump(PhotoGratuityRectTransform, IncreaseFotoText.rectTransform, _firstGame ? IncreaseFoto : AddFoto,
						PhotoSuccesRectTransform, true);
				}
			});
		}

		/// <summary>
		/// Close requests are ignored until Father has started, so the dialog can only close
		/// through the hint payout.
		/// </summary>
		public override void Close(bool fromController = false)
		{
			if (_fatherOnClick)
				base.Close(fromController);
		}

		protected override void Clear()
		{
			_fatherOnClick = false;
			_share = false;
			_father = null;

			CurrentLevelSuccesText.gameObject.SetActive(true);
			SuccesProggressRectTransform.gameObject.SetActive(false);
			SuccesProggressRectTransform.localScale = Vector3.zero;
			// Stops any running counter fade before restoring full opacity.
			HintsGratuityCanvasGroup.DOKill(false);
			HintsGratuityCanvasGroup.alpha = 1f;
			Destroy(_newPizza.gameObject);
			base.Clear();
		}
	}
}
