/*
 * Runs a guided first-session tutorial as a numbered sequence of steps. ShowWindows reads the
 * saved "Tutorial" PlayerPrefs value and the PlayerStat bonus flags to skip, resume or start the
 * tutorial. NextStep raises indexCurrentStep and calls the matching StepN, where StepN runs when
 * the index has just become N-1. Each step fades a highlight under stepObjectsRoot in or out, sets
 * the localized typewriter text and tip, and moves the text container. Some steps wait on other
 * windows: they hook a callback onto a tween, close button or the day-bonus window, and that
 * callback unhooks itself and calls NextStep.
 */
using UnityEngine;

public class TutorialController : Singleton<TutorialController>
{
    /// <summary>
    /// Set to true when ShowWindows decides not to run the tutorial, or when Step25 completes it;
    /// ShowWindows clears it when the tutorial starts or resumes.
    /// </summary>
    public bool isFinish;
    /// <summary>
    /// Highlight roots indexed by step; the steps shown use indices 0, 1, 2, 3, 5 and 8 through 19,
    /// so the array needs at least 20 entries.
    /// </summary>
    public GameObject[] stepObjectsRoot;
    /// <summary>
    /// Index of the step last shown; NextStep increments it before dispatching, so a value of 0
    /// means the welcome screen from ShowWindows is showing.
    /// </summary>
    public int indexCurrentStep;
    public GameObject windowsTutorial;
    public GameObject textConteiner;
    public UILabel lableTextTutorial;
    public UILabel lableTextTips;
    public GameObject sliderMusik;
    public GameObject sliderSounds;
    public GameObject panelEncyclopediaAndLanguage;
    public GameObject panelEncyclopediaAndLanguageTutorial;
    public GameObject buttonGameCloseEncyclopedia;
    public GameObject buttonGameCloseBonusNewUser;
    public GameObject buttonPickUpDayBonus;
    public string textStep1 = "Добро пожаловать в MineWorld! Здесь тебя ждут увлекательные приключения, поиск легендарных артефактов и таинственных реликвий, а так же море веселья и командной игры. Давай не будем тянуть время и начнем наш путь прямо сейчас!";
    public string textStep2 = "Сначала давай разберемся с настройками игры. Нажми на кнопку в углу экрана, чтобы открыть окно настроек.";
    public string textStep3 = "Здесь ты можешь настроить громкость музыки и звуков. Настроил? Тогда не будем задерживаться и пойдем дальше.";
    public string textStep4 = "В игре так же можно сменить язык, но, самое главное – у нас есть целая энциклопедия! Нажми на кнопку «Энциклопедия копателя», чтобы получить доступ ко всем знаниям.";
    public string textStep5 = "Полистай книгу, может быть чему-нибудь да научишься. А когда закончишь, так сразу закрой ее и мы продолжим наш путь.";
    public string textStep6 = "Ага, ты уже здесь. Отлично. Так как ты новичок здесь, то тебе полагаются бонусы. Нажми на эту кнопку, чтобы их увидеть. Ну чего ждешь, нажимай скорей.";
    public string textStep7 = "Как только изучишь все бонусы – возвращайся назад, у нас еще куча дел впереди.";
    public string textStep8 = "Ну что, пойдем дальше. Нажми на кнопку и приготовься к интересным открытиям.";
    public string textStep9 = "Итак, для начала давай посмотрим вот сюда. Кнопка в виде домика под твоим фото позволит вернуться в главное меню. А справа у нас показан твой уровень и количество набранного опыта до следующего уровня.";
    public string textStep10 = "А это моя любимая панель. Слева ты видишь свою кирку и количество ходов, которые ты можешь тратить на то, чтобы копать. Когда количество ходов уменьшится – тебе нужно будет только подождать некоторое время, пока они восстановятся. Экстра ходы не восстанавливаются, их ты можешь получить в качестве подарка или приобрести в магазине.";
    public string textStep11 = "О, а это почтовый ящик. Здесь ты видишь сколько пришло новых подарков от друзей. Правая кнопка внизу позволит тебе открыть свой зал славы с достижениями, артефактами и реликвиями, а левая кнопка – окно рейтингов.";
    public string textStep12 = "Ну а это магазин. Ниже ты видишь количество собранных алмазов. Если что-то понадобится – жми сюда.";
    public string textStep13 = "Ага! А эта кнопка здесь неспроста. Это ежедневный бонус! Нажми-ка на нее, давай посмотрим что произойдет…";
    public string textStep14 = "Хе-хе, ну что я говорил – отличная ведь кнопка. Когда ты ее увидишь снова – жми не задумываясь! Она появляется лишь раз в день и позволяет тебе получить несколько алмазов. Ну чего ты ждешь? Жми на кнопку, да крути барабан! Как только закончишь – сразу возвращайся, большую часть пути мы уже прошли.";
    public string textStep15 = "А вот это очень важная панель, скажу я тебе. Тут ты выбираешь карту для поиска артефактов. Видишь справа вопросик? Так вот когда артефакт соберешь – он там появится. А сейчас выбери карту, жми на кнопку, да не задерживай меня.";
    public string textStep16 = "Ну, вот мы и подошли к самому интересному. Добро пожаловать на карту! Перед тобой, мой друг, открывается целый мир, в котором ты вместе с другими копателями будешь соревноваться в поисках самых ценных артефактов. Нажимай на кубики, чтобы докопаться до самого дна карты, там больше всего различных ценностей, но помни, что соседние кубики должны быть всегда на одном уровне, а значит придется копать большие карьеры. Иногда придется поработать сообща с другими копателями… ну или ты можешь взять кирку покрепче и все сделать самостоятельно. Решать тебе! Удачи и веселых приключений!";
    public string textStep17 = "Я ведь тебе уже говорил, ты можешь копать только на одном слое. Постарайся копать не вглубь, а постепенно создавая целый карьер. Чем более глубоко ты хочешь попасть – тем больше карьер придется вырыть. Вперед, на поиски сокровищ!";
    public string textStepTips1 = "Нажмите куда-нибудь для продолжения...";
    public string textStepTips2 = "Нажмите на настройки для продолжения...";
    public string textStepTips3 = "Нажмите куда-нибудь для продолжения...";
    public string textStepTips4 = "Нажмите на энциклопедию для продолжения...";
    public string textStepTips5 = "Нажмите куда-нибудь для продолжения...";
    public string textStepTips6 = "Нажмите на кнопку для продолжения...";
    public string textStepTips7 = "Нажмите куда-нибудь для продолжения...";
    public string textStepTips8 = "Нажмите на кнопку для продолжения...";
    public string textStepTips9 = "Нажмите куда-нибудь для продолжения...";
    public string textStepTips10 = "Нажмите куда-нибудь для продолжения...";
    public string textStepTips11 = "Нажмите куда-нибудь для продолжения...";
    public string textStepTips12 = "Нажмите куда-нибудь для продолжения...";
    public string textStepTips13 = "Нажмите на кнопку для продолжения...";
    public string textStepTips14 = "Нажмите куда-нибудь для продолжения...";
    public string textStepTips15 = "Выбери уровень и нажми на кнопку для продолжения...";
    public string textStepTips16 = "Нажмите куда-нибудь для завершения...";
    public string textStepTips17 = "Нажмите куда-нибудь для завершения...";
    /// <summary>
    /// Local Y positions for the tip label; SetPositionLabelTip(false) uses the top value (88) and
    /// SetPositionLabelTip(true) the bottom value (-82).
    /// </summary>
    public float posYTopLabelTips = 88f;
    public float posYButtomLabelTips = -82f;
    /// <summary>
    /// Last target local position of textConteiner; each step sets it and then tweens the container
    /// there over 0.3 s.
    /// </summary>
    private Vector2 positionWindows = new Vector2(0, 23);

    /// <summary>
    /// Decides whether to run, resume or skip the tutorial, and shows the welcome step for a fresh
    /// start; the saved value is 2 or 3 for the resume points written in Step22 and Step24, and 4
    /// once Step25 has finished.
    /// </summary>
    public void ShowWindows()
    {
        // A saved value of 4 ends here before the bonus flags are read, so a finished tutorial
        // never starts again.
        if (PlayerPrefs.HasKey("Tutorial"))
        {
            int stepTutor = PlayerPrefs.GetInt("Tutorial");
            if (stepTutor == 4)
            {
                isFinish = true;
                return;
            }
        }
        // If either bonus flag on PlayerStat is false, the tutorial is skipped without writing
        // anything to PlayerPrefs.
        if (!Singleton<PlayerStat>.Instance.DayBonus || !Singleton<PlayerStat>.Instance.NewUserBonus)
        {
            isFinish = true;
            return;
        }

        // The check for 4 repeats the one above; the cases below rebuild the index as it stood
        // when the value was saved.
        if (PlayerPrefs.HasKey("Tutorial"))
        {
            int stepTutor = PlayerPrefs.GetInt("Tutorial");
            if (stepTutor == 4)
            {
                isFinish = true;
                return;
            }
            // Step22 saves 2 while the index is 21, so the next NextStep call runs Step23, as it
            // would without a restart. No window is shown here.
            if (stepTutor == 2)
            {
                indexCurrentStep = 21;
                isFinish = false;
                return;
            }
            // Step24 saves 3 while the index is 23, so the next NextStep call runs Step25.
            if (stepTutor == 3)
            {
                indexCurrentStep = 23;
                isFinish = false;
                return;
            }
        }
        else
        {
            // A missing key starts from scratch at index 0. A saved value other than 2, 3 or 4
            // reaches the welcome screen below without resetting indexCurrentStep.
            PlayerPrefs.SetInt("Tutorial", 0);
            isFinish = false;
            indexCurrentStep = 0;
        }
        // Welcome screen: the first highlight is shown, the tutorial window fades in and plays its
        // "Show" iTween event, and the screen behind it is blurred.
        stepObjectsRoot[0].SetActive(true);
        windowsTutorial.SetActive(true);
        windowsTutorial.GetComponent<TweenAlpha>().Play(true);
        iTweenEvent.GetEvent(windowsTutorial, "Show").Play();
        Singleton<GUIManager>.Instance.BlurScreen(true);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text1"));
        lableTextTips.text = Localization.Get("tutorial_text0");
        // The start event is only logged when GUIManager has an analytics object.
        if (Singleton<GUIManager>.Instance.analyticsObj != null)
        {
            Singleton<GUIManager>.Instance.analyticsObj.LogEvent(new EventHitBuilder().SetEventCategory("Tutorial").SetEventAction("startTutorial"));
        }
    }

    /// <summary>
    /// Advances one step. Index 1 runs Step2, up to index 24 running Step25. A call after index 24
    /// still increments the counter but runs no step.
    /// </summary>
    public void NextStep()
    {
        indexCurrentStep++;
        switch (indexCurrentStep)
        {
            case 1:
                Step2();
                break;
            case 2:
                Step3();
                break;
            case 3:
                Step4();
                break;
            case 4:
                Step5();
                break;
            case 5:
                Step6();
                break;
            case 6:
                Step7();
                break;
            case 7:
                Step8();
                break;
            case 8:
                Step9();
                break;
            case 9:
                Step10();
                break;
            case 10:
                Step11();
                break;
            case 11:
                Step12();
                break;
            case 12:
                Step13();
                break;
            case 13:
                Step14();
                break;
            case 14:
                Step15();
                break;
            case 15:
                Step16();
                break;
            case 16:
                Step17();
                break;
            case 17:
                Step18();
                break;
            case 18:
                Step19();
                break;
            case 19:
                Step20();
                break;
            case 20:
                Step21();
                break;
            case 21:
                Step22();
                break;
            case 22:
                Step23();
                break;
            case 23:
                Step24();
                break;
            case 24:
                Step25();
                break;
        }
    }

    /// <summary>
    /// Dismisses the welcome highlight and plays the highlight tween on root 1, which points at the
    /// settings button.
    /// </summary>
    public void Step2()
    {
        positionWindows = new Vector2(-11, 103);
        iTween.MoveTo(textConteiner, iTween.Hash("x", positionWindows.x, "y", positionWindows.y, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        // The welcome highlight is deactivated before its colliders are passed to
        // DisbaleBoxCollider.
        stepObjectsRoot[0].SetActive(false);
        DisbaleBoxCollider(stepObjectsRoot[0]);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text2"));
        lableTextTips.text = Localization.Get("tutorial_text01");
        stepObjectsRoot[1].GetComponent<UIPlayTween>().Play(true);
    }

    /// <summary>
    /// Opens the settings window and advances by itself: FinishShowSettingWindows runs when the
    /// settings window's position tween finishes, and it then runs Step4.
    /// </summary>
    public void Step3()
    {
        DisbaleBoxCollider(stepObjectsRoot[1]);
        // This must be registered before ShowScreenSettings starts the tween, or the finish event
        // could be missed and the tutorial would stall.
        EventDelegate.Add(Singleton<GUIManager>.Instance.screenSettings.GetComponent<TweenPosition>().onFinished, FinishShowSettingWindows);
        stepObjectsRoot[1].GetComponent<UIPlayTween>().Play(false);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text3"));
        lableTextTips.text = Localization.Get("tutorial_text0");
        // Puts the settings window's parent on layer 5, Unity's default UI layer, while the
        // tutorial points at it; Step10 moves it back to layer 9.
        NGUITools.SetLayer(Singleton<GUIManager>.Instance.screenSettings.transform.parent.gameObject, 5);
        Singleton<GUIManager>.Instance.ShowScreenSettings();
        SetPositionLabelTip(true);
        positionWindows = new Vector2(0, -89);
        iTween.MoveTo(textConteiner, iTween.Hash("x", positionWindows.x, "y", positionWindows.y, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// One-shot handler: it removes itself from onFinished first, so later openings of the settings
    /// window do not advance the tutorial. NGUI matches the new EventDelegate by target and method.
    /// </summary>
    public void FinishShowSettingWindows()//event callback
    {
        Singleton<GUIManager>.Instance.screenSettings.GetComponent<TweenPosition>().RemoveOnFinished(new EventDelegate(FinishShowSettingWindows));
        NextStep();
    }

    /// <summary>
    /// Shows the volume sliders inside the highlight. Copies of the music and sound sliders are
    /// added under root 2 at the same world positions, and the originals are hidden so only the
    /// copies show through the overlay.
    /// </summary>
    public void Step4()
    {
        NGUITools.AddChild(stepObjectsRoot[2], sliderMusik).transform.position = sliderMusik.transform.position;
        NGUITools.AddChild(stepObjectsRoot[2], sliderSounds).transform.position = sliderSounds.transform.position;
        sliderMusik.SetActive(false);
        sliderSounds.SetActive(false);

        stepObjectsRoot[2].GetComponent<TweenAlpha>().Play(true);
    }

    /// <summary>
    /// Moves on to the language and encyclopedia panel. The tutorial copy of that panel is placed
    /// at the world position of the real one so the highlight lines up.
    /// </summary>
    public void Step5()
    {
        DisbaleBoxCollider(stepObjectsRoot[2]);
        stepObjectsRoot[2].GetComponent<TweenAlpha>().Play(false);
        SetPositionLabelTip(true);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text4"));
        lableTextTips.text = Localization.Get("tutorial_text01");
        panelEncyclopediaAndLanguageTutorial.transform.position = panelEncyclopediaAndLanguage.transform.position;
        positionWindows = new Vector2(0, 66);
        iTween.MoveTo(textConteiner, iTween.Hash("x", positionWindows.x, "y", positionWindows.y, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        stepObjectsRoot[3].GetComponent<TweenAlpha>().Play(true);
    }

    /// <summary>
    /// Opens the encyclopedia under the tutorial. It restores the original sliders hidden in Step4
    /// and swaps the settings window for the encyclopedia, put on layer 5. Root 5 is shown next;
    /// root 4 is skipped.
    /// </summary>
    public void Step6()
    {
        sliderMusik.SetActive(true);
        sliderSounds.SetActive(true);
        Singleton<GUIManager>.Instance.HideScreenSettings();
        NGUITools.SetLayer(Singleton<GUIManager>.Instance.screenEncyclopedia.transform.parent.gameObject, 5);
        Singleton<GUIManager>.Instance.BlurScreen(true);
        Singleton<GUIManager>.Instance.screenEncyclopedia.GetComponent<UIShowHideWindows>().Show();
        DisbaleBoxCollider(stepObjectsRoot[3]);
        stepObjectsRoot[3].GetComponent<TweenAlpha>().Play(false);
        // Tip goes to the top this time, so it stays clear of the open encyclopedia.
        stepObjectsRoot[5].GetComponent<TweenAlpha>().Play(true);
        SetPositionLabelTip(false);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text5"));
        lableTextTips.text = Localization.Get("tutorial_text0");
        positionWindows = new Vector2(0, -103);
        iTween.MoveTo(textConteiner, iTween.Hash("x", positionWindows.x, "y", positionWindows.y, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Hands control to the player: the overlay fades out, the encyclopedia moves back to layer 9
    /// and stays open, and its close button is re-wired so that closing it advances the tutorial.
    /// </summary>
    public void Step7()
    {
        DisbaleBoxCollider(stepObjectsRoot[5]);
        stepObjectsRoot[5].GetComponent<TweenAlpha>().Play(false);
        // The window fades out with a 0.3 s duration, and the field is then set back to 1.
        windowsTutorial.GetComponent<TweenAlpha>().duration = 0.3f;
        windowsTutorial.GetComponent<TweenAlpha>().Play(false);
        windowsTutorial.GetComponent<TweenAlpha>().duration = 1f;
        Singleton<GUIManager>.Instance.BlurScreen(true);
        NGUITools.SetLayer(Singleton<GUIManager>.Instance.screenEncyclopedia.transform.parent.gameObject, 9);
        Singleton<GUIManager>.Instance.screenEncyclopedia.GetComponent<UIShowHideWindows>().Show();
        // The close button's normal HideScreenEncyclopedia handler is removed while
        // OnClickCloseEncyclopedia is added, so the click only advances the tutorial. Step8 hides
        // the window itself, and Step9 puts the normal handler back.
        EventDelegate.Add(buttonGameCloseEncyclopedia.GetComponent<UIEventTrigger>().onClick, OnClickCloseEncyclopedia);
        EventDelegate.Remove(buttonGameCloseEncyclopedia.GetComponent<UIEventTrigger>().onClick, new EventDelegate(Singleton<GUIManager>.Instance.HideScreenEncyclopedia));
    }

    /// <summary>
    /// One-shot handler for the encyclopedia close button; it unhooks itself before advancing to
    /// Step8.
    /// </summary>
    public void OnClickCloseEncyclopedia()//event callback
    {
        EventDelegate.Remove(buttonGameCloseEncyclopedia.GetComponent<UIEventTrigger>().onClick, new EventDelegate(OnClickCloseEncyclopedia));
        NextStep();

    }

    /// <summary>
    /// Closes the encyclopedia itself, since its normal close handler was removed in Step7, then
    /// fades the overlay back in with the highlight at root 8. Roots 6 and 7 are skipped.
    /// </summary>
    public void Step8()
    {
        Singleton<GUIManager>.Instance.screenEncyclopedia.GetComponent<UIShowHideWindows>().Hide();
        windowsTutorial.GetComponent<TweenAlpha>().duration = 1f;
        windowsTutorial.GetComponent<TweenAlpha>().Play(true);
        stepObjectsRoot[8].GetComponent<TweenAlpha>().Play(true);
        SetPositionLabelTip(false);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text6"));
        lableTextTips.text = Localization.Get("tutorial_text01");

    }

    /// <summary>
    /// Points at the new-user bonus. It also restores the encyclopedia close handler removed in
    /// Step7 and asks SocketScript for the new-user bonus before the bonus window is opened in
    /// Step10.
    /// </summary>
    public void Step9()
    {
        DisbaleBoxCollider(stepObjectsRoot[8]);
        stepObjectsRoot[8].GetComponent<TweenAlpha>().Play(false);
        stepObjectsRoot[9].GetComponent<TweenAlpha>().Play(true);
        EventDelegate.Add(buttonGameCloseEncyclopedia.GetComponent<UIEventTrigger>().onClick, Singleton<GUIManager>.Instance.HideScreenEncyclopedia);
        NGUITools.SetLayer(Singleton<GUIManager>.Instance.screenBonusNewUser.transform.parent.gameObject, 5);
        Singleton<SocketScript>.Instance.GetNewBonus();
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text7"));
        lableTextTips.text = Localization.Get("tutorial_text0");
    }

    /// <summary>
    /// Opens the new-user bonus window for the player. The settings and bonus windows both go back
    /// to layer 9 and the overlay fades out. The bonus close button is re-wired the same way as the
    /// encyclopedia button in Step7.
    /// </summary>
    public void Step10()
    {
        NGUITools.SetLayer(Singleton<GUIManager>.Instance.screenSettings.transform.parent.gameObject, 9);
        DisbaleBoxCollider(stepObjectsRoot[9]);
        stepObjectsRoot[9].GetComponent<TweenAlpha>().Play(false);
        windowsTutorial.GetComponent<TweenAlpha>().duration = 0.3f;
        windowsTutorial.GetComponent<TweenAlpha>().Play(false);
        NGUITools.SetLayer(Singleton<GUIManager>.Instance.screenBonusNewUser.transform.parent.gameObject, 9);
        Singleton<GUIManager>.Instance.ShowScreenBonusNewUser();
        EventDelegate.Add(buttonGameCloseBonusNewUser.GetComponent<UIEventTrigger>().onClick, OnClickCloseBonusNewUser);
        EventDelegate.Remove(buttonGameCloseBonusNewUser.GetComponent<UIEventTrigger>().onClick, new EventDelegate(Singleton<GUIManager>.Instance.HideScreenBonusNewUser));
    }

    /// <summary>
    /// One-shot handler for the bonus close button; it unhooks itself before advancing to Step11.
    /// </summary>
    public void OnClickCloseBonusNewUser()//event callback
    {
        EventDelegate.Remove(buttonGameCloseBonusNewUser.GetComponent<UIEventTrigger>().onClick, new EventDelegate(OnClickCloseBonusNewUser));
        NextStep();

    }

    /// <summary>
    /// Closes the bonus window itself, since its normal close handler is still removed, and fades
    /// the overlay back in with a 0.3 s duration to highlight root 10.
    /// </summary>
    public void Step11()
    {
        Singleton<GUIManager>.Instance.screenBonusNewUser.GetComponent<UIShowHideWindows>().Hide();
        windowsTutorial.GetComponent<TweenAlpha>().duration = 0.3f;
        windowsTutorial.GetComponent<TweenAlpha>().Play(true);
        stepObjectsRoot[10].GetComponent<TweenAlpha>().Play(true);
        SetPositionLabelTip(false);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text8"));
        lableTextTips.text = Localization.Get("tutorial_text01");
        positionWindows = new Vector2(0, 69);
        iTween.MoveTo(textConteiner, iTween.Hash("x", positionWindows.x, "y", positionWindows.y, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Restores the bonus window's close handler and fades out the overlay. It then calls NextStep
    /// at once, so one advance from index 10 runs both Step12 and Step13 and the index ends at 12.
    /// </summary>
    public void Step12()
    {
        EventDelegate.Add(buttonGameCloseBonusNewUser.GetComponent<UIEventTrigger>().onClick, new EventDelegate(Singleton<GUIManager>.Instance.HideScreenBonusNewUser));
        DisbaleBoxCollider(stepObjectsRoot[10]);
        stepObjectsRoot[10].GetComponent<TweenAlpha>().Play(false);
        windowsTutorial.GetComponent<TweenAlpha>().duration = 0.3f;
        windowsTutorial.GetComponent<TweenAlpha>().Play(false);
        NextStep();
    }


    public void EndShowLevelSelectTween()
    {
    }

    /// <summary>
    /// Begins the tour of the main-screen panels, roots 11 to 16. Each step fades out the previous
    /// highlight, fades in the next one and moves the text container. This one fades the overlay in
    /// over 1 s right after Step12 faded it out.
    /// </summary>
    public void Step13()
    {
        windowsTutorial.GetComponent<TweenAlpha>().duration = 1f;
        windowsTutorial.GetComponent<TweenAlpha>().Play(true);
        stepObjectsRoot[11].GetComponent<TweenAlpha>().Play(true);
        SetPositionLabelTip(false);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text9"));
        lableTextTips.text = Localization.Get("tutorial_text0");
        positionWindows = new Vector2(96, 46);
        iTween.MoveTo(textConteiner, iTween.Hash("x", positionWindows.x, "y", positionWindows.y, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Second panel of the tour: root 11 is disabled and faded out, root 12 fades in, and the text
    /// moves below centre to Y = -69.
    /// </summary>
    public void Step14()
    {
        DisbaleBoxCollider(stepObjectsRoot[11]);
        stepObjectsRoot[11].GetComponent<TweenAlpha>().Play(false);
        stepObjectsRoot[12].GetComponent<TweenAlpha>().Play(true);
        SetPositionLabelTip(false);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text10"));
        lableTextTips.text = Localization.Get("tutorial_text0");
        positionWindows = new Vector2(0, -69);
        iTween.MoveTo(textConteiner, iTween.Hash("x", positionWindows.x, "y", positionWindows.y, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Third panel: root 13 fades in, and the container moves to Y = -6.
    /// </summary>
    public void Step15()
    {
        DisbaleBoxCollider(stepObjectsRoot[12]);
        stepObjectsRoot[12].GetComponent<TweenAlpha>().Play(false);
        stepObjectsRoot[13].GetComponent<TweenAlpha>().Play(true);
        positionWindows = new Vector2(0, -6);
        SetPositionLabelTip(false);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text11"));
        lableTextTips.text = Localization.Get("tutorial_text0");
        iTween.MoveTo(textConteiner, iTween.Hash("x", positionWindows.x, "y", positionWindows.y, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Fourth panel: root 14 fades in; the container target stays at Y = -6, the same as Step15.
    /// </summary>
    public void Step16()
    {
        DisbaleBoxCollider(stepObjectsRoot[13]);
        stepObjectsRoot[13].GetComponent<TweenAlpha>().Play(false);
        stepObjectsRoot[14].GetComponent<TweenAlpha>().Play(true);
        SetPositionLabelTip(false);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text12"));
        lableTextTips.text = Localization.Get("tutorial_text0");
        positionWindows = new Vector2(0, -6);
        iTween.MoveTo(textConteiner, iTween.Hash("x", positionWindows.x, "y", positionWindows.y, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Highlights the daily-bonus button at root 15; the tip text is set twice, and the localized
    /// text set last is what shows.
    /// </summary>
    public void Step17()
    {
        DisbaleBoxCollider(stepObjectsRoot[14]);
        stepObjectsRoot[14].GetComponent<TweenAlpha>().Play(false);
        stepObjectsRoot[15].GetComponent<TweenAlpha>().Play(true);
        SetPositionLabelTip(false);
        lableTextTips.text = textStepTips5;
        SetPositionLabelTip(false);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text13"));
        lableTextTips.text = Localization.Get("tutorial_text01");
        positionWindows = new Vector2(0, 60);
        iTween.MoveTo(textConteiner, iTween.Hash("x", positionWindows.x, "y", positionWindows.y, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Opens the daily-bonus window under the overlay on layer 5. It also tells that window to
    /// notify this GameObject when it finishes, using the event name "CloseBonusDay", which matches
    /// the method below.
    /// </summary>
    public void Step18()
    {
        DisbaleBoxCollider(stepObjectsRoot[15]);
        stepObjectsRoot[15].GetComponent<TweenAlpha>().Play(false);
        stepObjectsRoot[16].GetComponent<TweenAlpha>().Play(true);
        SetPositionLabelTip(false);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text14"));
        lableTextTips.text = Localization.Get("tutorial_text0");
        NGUITools.SetLayer(Singleton<GUIManager>.Instance.screenDayBonus.transform.parent.gameObject, 5);
        Singleton<GUIManager>.Instance.ShowScreenDayBonus();
        positionWindows = new Vector2(0, 145);
        iTween.MoveTo(textConteiner, iTween.Hash("x", positionWindows.x, "y", positionWindows.y, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

        // These two fields are left in place through Step19, so the day-bonus window reports its
        // finish to CloseBonusDay after Step19 opens it again.
        Singleton<GUIManager>.Instance.screenDayBonus.GetComponent<UIWindowsSpinDayBonus>().targetObjectSendFinishEvent = this.gameObject;
        Singleton<GUIManager>.Instance.screenDayBonus.GetComponent<UIWindowsSpinDayBonus>().nameEventSend = "CloseBonusDay";
    }

    /// <summary>
    /// Runs when the day-bonus window reports finishing. It clears the notification target and name
    /// so they are used only once, then hooks OnClickPickBonus onto the pick-up button so
    /// collecting the bonus advances the tutorial.
    /// </summary>
    public void CloseBonusDay()
    {
        Singleton<GUIManager>.Instance.screenDayBonus.GetComponent<UIWindowsSpinDayBonus>().targetObjectSendFinishEvent = null;
        Singleton<GUIManager>.Instance.screenDayBonus.GetComponent<UIWindowsSpinDayBonus>().nameEventSend = string.Empty;
        EventDelegate.Add(buttonPickUpDayBonus.GetComponent<UIEventTrigger>().onClick, OnClickPickBonus);
    }
    /// <summary>
    /// One-shot handler for the day-bonus pick-up button; it unhooks itself before calling
    /// NextStep.
    /// </summary>
    public void OnClickPickBonus()//event callback
    {
        EventDelegate.Remove(buttonPickUpDayBonus.GetComponent<UIEventTrigger>().onClick, new EventDelegate(OnClickPickBonus));
        NextStep();
    }

    /// <summary>
    /// Hands the day-bonus window to the player. The overlay and root 16 fade out, and the window
    /// moves to layer 9 and is shown again. The notification target set in Step18 is still in
    /// place.
    /// </summary>
    public void Step19()
    {
        DisbaleBoxCollider(stepObjectsRoot[16]);
        windowsTutorial.GetComponent<TweenAlpha>().duration = 0.3f;
        windowsTutorial.GetComponent<TweenAlpha>().Play(false);
        stepObjectsRoot[16].GetComponent<TweenAlpha>().Play(false);
        NGUITools.SetLayer(Singleton<GUIManager>.Instance.screenDayBonus.transform.parent.gameObject, 9);
        Singleton<GUIManager>.Instance.ShowScreenDayBonus();
    }

    /// <summary>
    /// Runs after the day bonus has been picked up: the screen is blurred again and the overlay
    /// fades in over root 17 with the tip at the bottom.
    /// </summary>
    public void Step20()
    {
        Singleton<GUIManager>.Instance.BlurScreen(true);
        windowsTutorial.GetComponent<TweenAlpha>().duration = 0.3f;
        windowsTutorial.GetComponent<TweenAlpha>().Play(true);
        stepObjectsRoot[17].GetComponent<TweenAlpha>().Play(true);
        SetPositionLabelTip(true);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text15"));
        lableTextTips.text = Localization.Get("tutorial_text01");
        positionWindows = new Vector2(0, -122);
        iTween.MoveTo(textConteiner, iTween.Hash("x", positionWindows.x, "y", positionWindows.y, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Clears the overlay and blur. Nothing here calls NextStep, so Step22 waits for NextStep to be
    /// called again.
    /// </summary>
    public void Step21()
    {
        DisbaleBoxCollider(stepObjectsRoot[17]);
        windowsTutorial.GetComponent<TweenAlpha>().duration = 0.3f;
        windowsTutorial.GetComponent<TweenAlpha>().Play(false);
        stepObjectsRoot[17].GetComponent<TweenAlpha>().Play(false);
        Singleton<GUIManager>.Instance.BlurScreen(false);
    }

    /// <summary>
    /// Saving 2 here is what lets ShowWindows resume at index 21 after a restart. Camera panning is
    /// turned off while this step's text is shown.
    /// </summary>
    public void Step22()
    {
        PlayerPrefs.SetInt("Tutorial", 2);
        Singleton<GUIManager>.Instance.BlurScreen(true);
        windowsTutorial.GetComponent<TweenAlpha>().duration = 0.3f;
        windowsTutorial.GetComponent<TweenAlpha>().Play(true);
        stepObjectsRoot[18].GetComponent<TweenAlpha>().Play(true);
        SetPositionLabelTip(true);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text16"));
        lableTextTips.text = Localization.Get("tutorial_text0");
        positionWindows = new Vector2(0, 23);
        iTween.MoveTo(textConteiner, iTween.Hash("x", positionWindows.x, "y", positionWindows.y, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        // Step23 re-enables panning. Between these two steps the player cannot pan the camera
        // behind the overlay.
        Singleton<CameraController>.Instance.tbPan.enabled = false;
    }

    /// <summary>
    /// Closes the step 22 overlay, turns off the blur and gives camera panning back to the player.
    /// </summary>
    public void Step23()
    {
        DisbaleBoxCollider(stepObjectsRoot[18]);
        windowsTutorial.GetComponent<TweenAlpha>().duration = 0.3f;
        windowsTutorial.GetComponent<TweenAlpha>().Play(false);
        stepObjectsRoot[18].GetComponent<TweenAlpha>().Play(false);
        Singleton<GUIManager>.Instance.BlurScreen(false);
        Singleton<CameraController>.Instance.tbPan.enabled = true;
    }

    /// <summary>
    /// Saving 3 lets ShowWindows resume at index 23, so the next NextStep call after a restart goes
    /// straight to Step25.
    /// </summary>
    public void Step24()
    {
        PlayerPrefs.SetInt("Tutorial", 3);
        SetPositionLabelTip(true);
        lableTextTutorial.GetComponent<ControllTypewriteEffect>().SetText(Localization.Get("tutorial_text17"));
        lableTextTips.text = Localization.Get("tutorial_text0");
        Singleton<GUIManager>.Instance.BlurScreen(true);
        windowsTutorial.GetComponent<TweenAlpha>().duration = 0.3f;
        windowsTutorial.GetComponent<TweenAlpha>().Play(true);
        stepObjectsRoot[19].GetComponent<TweenAlpha>().Play(true);
    }

    /// <summary>
    /// Final step. It closes the overlay and blur, sets isFinish, and saves 4 so ShowWindows will
    /// skip the tutorial from now on. The end event is logged only when an analytics object exists.
    /// </summary>
    public void Step25()
    {
        DisbaleBoxCollider(stepObjectsRoot[19]);
        windowsTutorial.GetComponent<TweenAlpha>().duration = 0.3f;
        windowsTutorial.GetComponent<TweenAlpha>().Play(false);
        stepObjectsRoot[19].GetComponent<TweenAlpha>().Play(false);
        Singleton<GUIManager>.Instance.BlurScreen(false);
        isFinish = true;
        PlayerPrefs.SetInt("Tutorial", 4);
        if (Singleton<GUIManager>.Instance.analyticsObj != null)
        {
            Singleton<GUIManager>.Instance.analyticsObj.LogEvent(new EventHitBuilder().SetEventCategory("Tutorial").SetEventAction("endTutorial"));
        }
    }

    /// <summary>
    /// Moves only the tip label's local Y and keeps its X and Z; true selects posYButtomLabelTips
    /// (-82 by default) and false selects posYTopLabelTips (88).
    /// </summary>
    public void SetPositionLabelTip(bool buttomPosition)
    {
        if (buttomPosition)
        {
            lableTextTips.transform.localPosition = new Vector3(lableTextTips.transform.localPosition.x, posYButtomLabelTips, lableTextTips.transform.localPosition.z);
        }
        else
        {
            lableTextTips.transform.localPosition = new Vector3(lableTextTips.transform.localPosition.x, posYTopLabelTips, lableTextTips.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Turns off every BoxCollider under obj so NGUI stops sending clicks to a highlight that is
    /// fading out. A highlight hidden by a tween keeps its colliders off until something re-enables
    /// them.
    /// </summary>
    public void DisbaleBoxCollider(GameObject obj)
    {
        // GetComponentsInChildren with no argument returns components only on active GameObjects,
        // including obj itself.
        foreach (BoxCollider bc in obj.GetComponentsInChildren<BoxCollider>())
        {
            bc.enabled = false;
        }

    }
}
