/*
 * Shows an end-of-game popup when the quest enters the "FinishedGame" state, plays a chain of
 * tweens, and removes itself when its OK button is clicked. Start injects the dependencies,
 * records the banner's resting position, hides the canvas and subscribes to the quest-state and
 * button-click signals; OnDestroy removes both listeners. Show waits one frame, announces the
 * popup, resets every element to its start state, then starts two parallel chains: banner, then
 * trumpets, then thumb and confetti; and background, then text, star and OK button. Selectable is
 * set true only when the OK button's scale-in finishes, and a click sets it false again, shrinks
 * the popup, dispatches the hide signals and destroys the object.
 */
using System.Collections;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using UnityEngine;
using UnityEngine.UI;

public class EndGamePopup : MonoBehaviour
{
    /// <summary>
    /// Static, so listeners subscribe without a reference to the popup; it is dispatched with true
    /// in Show and with false just before the popup is destroyed.
    /// </summary>
    public static Signal<bool> ShowNotification = new Signal<bool>();

    public Canvas canvas;
    public Text textComponent;
    public Text header;
    public Image banner;
    public Image backGround;
    public Image OkButton;
    public Image thumb;
    public Image star;
    /// <summary>
    /// Instantiated under the canvas once the thumb appears, at the end of the right-hand trumpet
    /// chain.
    /// </summary>
    public GameObject konfettiParticlesPrefab;
    
    /// <summary>
    /// On each side the trumpets scale in from 0.1 in inner, middle, outer order, then bob in
    /// place.
    /// </summary>
    public Image trumpetInnerLeft;
    public Image trumpetMiddleLeft;
    public Image trumpetOuterLeft;
    public Image trumpetInnerRight;
    public Image trumpetMiddleRight;
    public Image trumpetOuterRight;

    /// <summary>
    /// These properties are filled by this.Inject() in Start and are unset until then.
    /// </summary>
    [Dependency]
    public Quest Quest { get; set; }

    [Dependency]
    public InventoryManager InventoryManager { get; set; }

    [Dependency]
    public UIDisplayEvent UIDisplayNotification { get; set; }

    [Dependency]
    public GameSession gameSession { get; set; }

    [Dependency]
    public Localization localization { get; set; }

    /// <summary>
    /// Banner's resting local position; SetStartProperties lifts the banner 300 units above its
    /// current position and AnimateBanner slides it back to this value.
    /// </summary>
    private Vector3 bannerTargetPosition; 
   
    void Start ()
    {
        // Must run before Quest is used below.
        this.Inject();

        // Read before SetStartProperties shifts the banner, so it holds the resting position.
        bannerTargetPosition = banner.transform.localPosition;

        // Kept hidden until Show activates it.
        canvas.gameObject.SetActive(false);

        Quest.EnterQuestStateSignal.AddListener(OnEnterQuestState);

        // ClickNotification is static, so a click on any EndGamePopupButton reaches this handler.
        EndGamePopupButton.ClickNotification.AddListener(OnOkButtonClick);
    }

    /// <summary>
    /// Coroutine started by OnEnterQuestState.
    /// </summary>
    private IEnumerator Show()
    {
        // give a frame to render reset of values etc.
        yield return null;

        UIDisplayNotification.Dispatch(UIEventType.Display);
        ShowNotification.Dispatch(true);

        canvas.gameObject.SetActive(true);

        // Must run before the two animations, because they tween from these start values; the
        // banner and background chains then run at the same time.
        SetStartProperties();
        AnimateBanner();
        AnimateTextBox();
    }

    /// <summary>
    /// Called only after the background finishes scaling in. The localized template gets three
    /// values as {0}, {1} and {2}, for example "5", "12" and "3"; string.Format throws a
    /// FormatException if the template uses a higher index.
    /// </summary>
    private void SetTextParameters()
    {
        string numUniqueCaughtQuestFish = gameSession.GetNumUniqueCaughtQuestFish().ToString();
        string numTotalQuestFish = FishRegistry.Instance.QuestFishes.Count.ToString();
        string numThreeStarRankFish = InventoryManager.Inventory.GetNumThreeStarFishes().ToString();

        string unFormattedString = localization.GetString("GUI_EndGameText");
        // The font comes from localization along with the text.
        textComponent.font = localization.GetLanguageFont();
        textComponent.text = string.Format(unFormattedString, numUniqueCaughtQuestFish, numTotalQuestFish, numThreeStarRankFish);
    }

    private void OnEnterQuestState(QuestState questState)
    {
        // Every other quest state is ignored.
        if (questState.Id != "FinishedGame") 
            return;

        StartCoroutine(Show());
    }

    private void OnOkButtonClick()
    {
        // Disables the button at once, so a second click cannot start another shrink during the
        // 0.5 second tween.
        RGCommon.Find.ComponentOnGameObject<EndGamePopupButton>(OkButton).Selectable = false;

        // Shrinks the whole popup to 0.1 scale over 0.5 seconds; all teardown waits for the
        // tween's completion callback.
        LeanTween.scale(gameObject, new Vector3(0.1f, 0.1f, 0.1f), 0.5f).setEase(LeanTweenType.easeInSine).setOnComplete(() =>
        {
            // Listeners get false and Remove before the object goes away.
            ShowNotification.Dispatch(false);

            UIDisplayNotification.Dispatch(UIEventType.Remove);

            gameObject.SetActive(false);
            // Destroying the object runs OnDestroy, which hides the canvas and removes the signal
            // listeners.
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// Start state for the animations: trumpets hidden at 0.1 scale, star hidden at 0.01,
    /// background at 0.1 in x and y with z left at 1, OK button hidden at 0.8, and text and header
    /// hidden.
    /// </summary>
    private void SetStartProperties()
    {
        Vector3 trumpetStartScale = new Vector3(0.1f, 0.1f, 0.1f); 
        trumpetInnerLeft.transform.localScale = trumpetStartScale;
        trumpetInnerRight.transform.localScale = trumpetStartScale;
        trumpetMiddleLeft.transform.localScale = trumpetStartScale;
        trumpetMiddleRight.transform.localScale = trumpetStartScale;
        trumpetOuterLeft.transform.localScale = trumpetStartScale;
        trumpetOuterRight.transform.localScale = trumpetStartScale;

        trumpetInnerLeft.gameObject.SetActive(false);
        trumpetInnerRight.gameObject.SetActive(false);
        trumpetMiddleLeft.gameObject.SetActive(false);
        trumpetMiddleRight.gameObject.SetActive(false);
        trumpetOuterLeft.gameObject.SetActive(false);
        trumpetOuterRight.gameObject.SetActive(false);

        thumb.gameObject.SetActive(false);
        star.gameObject.SetActive(false);
        star.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        // The offset is added to the current position, and AnimateBanner moves the banner back to
        // bannerTargetPosition.
        banner.transform.localPosition += new Vector3(0, 300, 0);

        backGround.transform.localScale = new Vector3(0.1f, 0.1f, 1);

        OkButton.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        OkButton.gameObject.SetActive(false);

        textComponent.gameObject.SetActive(false);
        header.gameObject.SetActive(false);
    }

    private void AnimateOkButton()
    {
        OkButton.gameObject.SetActive(true);

        // Grows the button from 0.8 to 1 over 1.5 seconds; clicks are accepted only after
        // Selectable becomes true at the end.
        LeanTween.scale(OkButton.gameObject, new Vector3(1, 1, 1), 1.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => RGCommon.Find.ComponentOnGameObject<EndGamePopupButton>(OkButton).Selectable = true);
    }

    private void AnimateBanner()
    {
        // A 0.5 second slide followed by a 0.5 second delay, so the trumpets begin about one
        // second after the canvas appears.
        LeanTween.moveLocal(banner.gameObject, bannerTargetPosition, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.delayedCall(gameObject, 0.5f, AnimateTrumpets);
        });
    }

    private void SpawnKonfettiParticles()
    {
        GameObject spawnedKonfetti = (GameObject)Instantiate(konfettiParticlesPrefab, canvas.transform.position - new Vector3(0, 0, 0), Quaternion.identity);
        // Parented under the canvas; assigning transform.parent keeps the world position.
        spawnedKonfetti.transform.parent = canvas.transform;
    }

    private void AnimateThumb()
    {
        thumb.gameObject.SetActive(true);

        // Computed from the current local position, so the ping-pong loop bobs between rest and 25
        // units lower, 0.8 seconds each way.
        Vector3 thumbPingPongOffset = thumb.transform.localPosition + new Vector3(0, -25, 0);

        LeanTween.moveLocal(thumb.gameObject, thumbPingPongOffset, 0.8f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);

        SpawnKonfettiParticles();
    }

    /// <summary>
    /// Starts the left and right chains in the same frame, so they run in parallel. Each trumpet
    /// scales to 1 in 0.2 seconds, then starts bobbing and activates the next one. Only the right
    /// chain's last step calls AnimateThumb, about 0.6 seconds after the start.
    /// </summary>
    private void AnimateTrumpets()
    {
        // animate trumpets
        const float trumpetAnimationTime = 0.2f;
        // Bob offset of 1 unit right and 5 units up, used for every trumpet.
        Vector3 trumpetPingPongOffset = new Vector3(1, 5, 0);

        trumpetInnerLeft.gameObject.SetActive(true);
        LeanTween.scale(trumpetInnerLeft.gameObject, Vector3.one, trumpetAnimationTime)
            .setEase(LeanTweenType.easeOutSine)
            .setOnComplete(() =>
            {
                // The bob starts from the trumpet's position when its scale-in completes.
                LeanTween.moveLocal(trumpetInnerLeft.gameObject, trumpetInnerLeft.transform.localPosition + trumpetPingPongOffset, 0.8f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);

                trumpetMiddleLeft.gameObject.SetActive(true);
                LeanTween.scale(trumpetMiddleLeft.gameObject, Vector3.one, trumpetAnimationTime)
                    .setEase(LeanTweenType.easeOutSine)
                    .setOnComplete(() =>
                    {
                        LeanTween.moveLocal(trumpetMiddleLeft.gameObject, trumpetMiddleLeft.transform.localPosition + trumpetPingPongOffset, 0.8f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);

                        trumpetOuterLeft.gameObject.SetActive(true);
                        LeanTween.scale(trumpetOuterLeft.gameObject, Vector3.one, trumpetAnimationTime)
                            .setEase(LeanTweenType.easeOutSine)
                            .setOnComplete(() =>
                            {
                                LeanTween.moveLocal(trumpetOuterLeft.gameObject, trumpetOuterLeft.transform.localPosition + trumpetPingPongOffset, 0.8f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);
                            });
                            ;
                    });
                    ;
            });
            ;

        trumpetInnerRight.gameObject.SetActive(true);
        LeanTween.scale(trumpetInnerRight.gameObject, Vector3.one, trumpetAnimationTime)
            .setEase(LeanTweenType.easeOutSine)
            .setOnComplete(() =>
            {
                LeanTween.moveLocal(trumpetInnerRight.gameObject, trumpetInnerRight.transform.localPosition + trumpetPingPongOffset, 0.8f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);

                trumpetMiddleRight.gameObject.SetActive(true);
                LeanTween.scale(trumpetMiddleRight.gameObject, Vector3.one, trumpetAnimationTime)
                    .setEase(LeanTweenType.easeOutSine)
                    .setOnComplete(() =>
                    {
                        LeanTween.moveLocal(trumpetMiddleRight.gameObject, trumpetMiddleRight.transform.localPosition + trumpetPingPongOffset, 0.8f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);

                        trumpetOuterRight.gameObject.SetActive(true);
                        LeanTween.scale(trumpetOuterRight.gameObject, Vector3.one, trumpetAnimationTime)
                            .setEase(LeanTweenType.easeOutSine)
                            .setOnComplete(() =>
                            {
                                LeanTween.moveLocal(trumpetOuterRight.gameObject, trumpetOuterRight.transform.localPosition + trumpetPingPongOffset, 0.8f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);

                                // The thumb and confetti wait for the right outer trumpet.
                                AnimateThumb();
                            });
                            ;
                    });
                    ;
            });
    }

    /// <summary>
    /// Scales the background from its start scale of (0.1, 0.1, 1) to 1 over 1 second, in parallel
    /// with the banner chain. Then it shows and fills the text and starts the star and the OK
    /// button.
    /// </summary>
    private void AnimateTextBox()
    {
        LeanTween.scale(backGround.gameObject, new Vector3(1, 1, 1), 1).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() =>
        {
            textComponent.gameObject.SetActive(true);
            header.gameObject.SetActive(true);
            SetTextParameters();

            AnimateStar();

            AnimateOkButton();
        });
    }

    private void AnimateStar()
    {
        star.gameObject.SetActive(true);

        LeanTween.scale(star.gameObject, Vector3.one, 0.8f).setEase(LeanTweenType.easeOutSine);
        // setRepeat(9999) repeats the 12 second rotation 9999 times, roughly 33 hours.
        LeanTween.rotateZ(star.gameObject, 180, 12).setRepeat(9999);
    }

    /// <summary>
    /// The signals outlive this object, so its handlers are removed here.
    /// </summary>
    private void OnDestroy()
    {
        canvas.gameObject.SetActive(false);
        Quest.EnterQuestStateSignal.RemoveListener(OnEnterQuestState);

        EndGamePopupButton.ClickNotification.RemoveListener(OnOkButtonClick);
    }
}
