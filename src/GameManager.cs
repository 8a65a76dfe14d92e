/*
 * Runs one battle scene. It reads progress and settings from PlayerPrefs and sets up either a
 * numbered mission or a sandbox where the player buys units for both sides. Clicks on the ground
 * become troop spawns, paid from a gold budget and limited by a troop cap. UI buttons route
 * through BtnClicked by name, while purchase and unlock requests go to the Android activity over
 * JNI and their results are read back as PlayerPrefs values. Spawning works only while myGameState
 * is BeforePlay, BeginBattle moves to Playing once both sides have units, and GameWon or GameLost
 * pays out diamonds and saves them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Other scripts can reach the live scene's manager through the static instance field, which Awake
/// sets.
/// </summary>
public class GameManager : MonoBehaviour
{
    public bool istrue;
    public bool sddsd;
    [Header("UI")]
    public GameObject WinPanel;
    public GameObject LosePanel;
    public GameObject BattleOverHumanWon;
    public GameObject BattleOverOrcsWon;
    public GameObject infernaryPanel;
    public GameObject rangedPanel;
    public GameObject specialPanel;
    public GameObject cavalryPanel;
    public GameObject siegePanel;
    public Text money;
    public GameObject possibleGoldPanel;
    public GameObject loadingScreen;
    public GameObject missionPanel;
    public Text missionText;
    public GameObject addSomeTroopsTxt;
    public Text fieldTroops;
    public GameObject possibleTroopsPanel;
    public GameObject enemySelectPanel;
    public GameObject infernaryOrc;
    public GameObject rangedOrc;
    public GameObject speicalOrcs;
    public GameObject cavalryOrcs;
    public GameObject siegeOrcs;
    public Text possibleOrcs;
    public GameObject possibleOrcsPanel;
    public GameObject possibleOrcsGoldPanel;
    public Text goldOrc;
    public GameObject pauseBtn;
    public GameObject pausePanel;
    public GameObject tutorPanel;
    /// <summary>
    /// Tutorial pages are stepped through by the "tuto" button using tutind as the index of the
    /// next page to hide.
    /// </summary>
    public GameObject[] tutorials;
    /// <summary>
    /// Every object in this array is deactivated when BeginBattle succeeds, clearing the setup UI
    /// for the fight.
    /// </summary>
    public GameObject[] turnOffUI;
    public GameObject touchpad;

    public GameObject darkWizard;
    public GameObject darkOrc;
    public GameObject noteChanges;

    public GameObject panelGo;
    public Text healPotTxt;
    public GameObject heallight;
    public GameObject killfx;
    public Text killPottxt;

    public Text rewardAdCoins;
    public Text rewardAdtroops;
    public GameObject watchadBtngold;
    public GameObject watchAdBtnTroops;
    public Text waitForad;
    public GameObject watchAdMultiply;
    public GameObject youEarned;
    public Text earnedTxt;
    public Text earnmultyTxt;

    [Header("Game")]
    public GameObject[] troops;
    /// <summary>
    /// Orc prefabs, selected by OnEnemyTroopsSpawn, with orcprices as the matching cost array at
    /// the same index.
    /// </summary>
    public GameObject[] enemies;
    public int[] prices;
    public int[]orcprices;
    /// <summary>
    /// One object per mission, indexed by currentMis; missionGold and maxTroops are parallel arrays
    /// and need at least as many entries.
    /// </summary>
    public GameObject[] missions;
    public int[] missionGold;
    public int[] maxTroops;
    /// <summary>
    /// Only indices 0 and 1 are used: index 1 is shown for missions 10 to 19 (zero-based) and index
    /// 0 for all others.
    /// </summary>
    public GameObject[] terrains;

    [Header("Audio")]
    public AudioClip pop;

    /// <summary>
    /// Sandbox troop cap, set to 45 in Start; it stays 0 in mission mode, where maxTroops is used
    /// instead.
    /// </summary>
    private int sandbmaxTroops;
    /// <summary>
    /// Counts human units bought in this scene; nothing here decrements it, so it measures
    /// purchases rather than survivors.
    /// </summary>
    private int troopsonField;

    [HideInInspector]
    public int currentMoney;
    private int orcCurrentMoney;
    private int orcsInField;
    private int diamonds;
    [HideInInspector]
    public int currentMis;
    [HideInInspector]
    public int rwgold;
    [HideInInspector]
    public int rwtroops;
    [HideInInspector]
    public int rewardfromad;
    [HideInInspector]
    public int reward;

    /// <summary>
    /// Prefab queued for the next click; it stays null until a troop is chosen, so clicks before a
    /// choice spawn nothing.
    /// </summary>
    private GameObject spawntroop;
    /// <summary>
    /// Last raycast hit point; a missed ray leaves the old value, but spawning also requires a hit
    /// collider.
    /// </summary>
    private Vector3 pos;

    public GameObject UnlockTheCharactersPanel;//解锁人物界面
    public bool UnlockCharacters;//是否解锁人物

    public GameObject UnlockAllLevelsPanel;//解锁所有关卡界面
    public bool UnLockLevels;//是否解锁所有关卡

    public GameObject VIPPanel;//VIP界面
    public GameObject DiscountgiftBagPanel;//折扣礼品包
    public GameObject DoubleGoldCoinPanel;
    public GameObject AddPeoPanel;

    /// <summary>
    /// Mission titles indexed by currentMis; both language arrays hold 25 entries and must cover
    /// every index in missions.
    /// </summary>
    private string[] missionnames = { "任务1：开始", "任务2：复仇", "任务3：愤怒", "任务4：战斗", "任务5：前进",
   "任务6：围攻", "任务7：部落", "任务8：为了胜利", "任务9：地狱", "任务10：黑暗萨满",
   "任务11：新大陆", "任务12：抵抗", "任务13：死亡雪山", "任务14：力量", "任务15：皇冠",
   "任务16：箭雨", "任务17：挑战", "任务18：矛", "任务19：三角形", "任务20：龙", "任务21：愤怒",
   "任务22：爬行", "任务23：更多", "任务24：呼救", "任务25：沉寂"};
    private string[] rusmissionnames = { "Миссия 1 : Разминка", "Миссия 2 : Месть", "Миссия 3 : Гнев", "Миссия 4 : Битва", "Миссия 5 : Март",
   "Миссия 6 : Осада", "Миссия 7 : Орда", "Миссия 8 : Победа ?", "Миссия 9 : Ад", "Миссия 10 : Темный Шаман",
   "Миссия 11 : Новые Земли", "Миссия 12 : Сопротивление", "Миссия 13 : Мертвый снег", "Миссия 14 : Сила", "Миссия 15 : корона",
   "Миссия 16 : Стрелки дождь", "Миссия 17 : вызов", "Миссия 18 : копье", "Миссия 19 : треугольник", "Миссия 20 : Дракон", "Миссия 21 : ярость",
   "Миссия 22 : Крипов", "Миссия 23 : Нечто большее", "Миссия 24 : S.O.S!", "Миссия 25 : тишина"};

    /// <summary>
    /// BeforePlay allows placing troops; BeginBattle switches to Playing, which stops Update from
    /// spawning.
    /// </summary>
    public enum GameState
    {
        Playing,
        GameOver,
        BeforePlay
    }
    public GameState myGameState;

    public static GameManager instance;
    private Vector2 mouse;
    /// <summary>
    /// One selection index shared by both sides; humanspawn decides whether it reads prices or
    /// orcprices.
    /// </summary>
    private int currentTroop;
    private GameObject mainCam;
    private AudioSource audioSource;
    /// <summary>
    /// Cleared by Next or Prev when the chosen mission is locked, which makes "play" keep the
    /// mission panel open.
    /// </summary>
    private bool canplay = true;
    /// <summary>
    /// True after a human troop is picked and false after an orc is picked; it selects which spawn
    /// branch a click uses.
    /// </summary>
    private bool humanspawn =true;
    int tutind;
    /// <summary>
    /// Static, so the count survives scene reloads within one session; it increases on each sandbox
    /// result.
    /// </summary>
    private static int adcounter;

    void Awake()
    {
        // Assigned in Awake so the singleton exists before any other script's Start reads it.
        instance = this;
        diamonds = PlayerPrefs.GetInt("Diamonds");
        // Resets time because the "Pause" button sets the time scale to 0, and reloading the scene
        // would otherwise start frozen.
        Time.timeScale = 1;

        audioSource = GetComponent<AudioSource>();
        mainCam = Camera.main.gameObject;

        myGameState = GameState.BeforePlay;
        troopsonField = 0;
        // With no saved value this reads 0, so a new player starts on the first mission.
        currentMis = PlayerPrefs.GetInt("currentMission");

    }

    // Use this for initialization
    void Start()
    {
        // Key "12" serves as both a troop unlock flag and the first-run marker: while it reads 0,
        // the keys "1" to "24" are written with defaults, and since "12" is set to 1 this block
        // runs once. Troops 8, 12 and 13 start unlocked.
        if (PlayerPrefs.GetInt("12") == 0)
        {
            PlayerPrefs.SetInt("1", 0);
            PlayerPrefs.SetInt("2", 0);
            PlayerPrefs.SetInt("3", 0);
            PlayerPrefs.SetInt("4", 0);
            PlayerPrefs.SetInt("5", 0);
            PlayerPrefs.SetInt("6", 0);
            PlayerPrefs.SetInt("7", 0);
            PlayerPrefs.SetInt("8", 1);
            PlayerPrefs.SetInt("9", 0);
            PlayerPrefs.SetInt("10", 0);
            PlayerPrefs.SetInt("11", 0);
            PlayerPrefs.SetInt("12", 1);
            PlayerPrefs.SetInt("13", 1);
            PlayerPrefs.SetInt("14", 0);
            PlayerPrefs.SetInt("15", 0);
            PlayerPrefs.SetInt("16", 0);
            PlayerPrefs.SetInt("17", 0);
            PlayerPrefs.SetInt("18", 0);
            PlayerPrefs.SetInt("19", 0);
            PlayerPrefs.SetInt("20", 0);
            PlayerPrefs.SetInt("21", 0);
            PlayerPrefs.SetInt("22", 0);
            PlayerPrefs.SetInt("23", 0);
            PlayerPrefs.SetInt("24", 0);
        }
        // The dark units are activated for mission index 10 and higher.
        if (currentMis > 9)
        {
            darkWizard.SetActive(true);
            darkOrc.SetActive(true);

        }

        // A stored "missions" value of 1 selects campaign mode; any other value runs the sandbox
        // branch below.
        if (PlayerPrefs.GetInt("missions") == 1)
        {
            mainCam.GetComponent<BlurOptimized>().enabled = true;
            // An index at or beyond missions.Length skips setup, leaving currentMoney at 0 and no
            // mission object shown.
            if (currentMis < missions.Length)
            {
                if (currentMis > 9 && currentMis < 20)
                {
                    terrains[0].SetActive(false);
                    terrains[1].SetActive(true);
                }
                else
                {
                    terrains[0].SetActive(true);
                    terrains[1].SetActive(false);
                }
                if (PlayerPrefs.GetInt("Rus") == 1)
                {
                    missionText.text = rusmissionnames[currentMis];
                }
                else
                {
                    missionText.text = missionnames[currentMis];
                }             
                missionPanel.SetActive(true);
                missions[currentMis].SetActive(true);
                // Start writes 10 to Gift and Coin further down when they read 0, so on a first
                // run this check passes and the bonus from "nn" is added. After that, the bonus
                // applies only when either key holds a value other than 10. Example: missionGold
                // 2000 and "nn" 500 give 2500.
                if (PlayerPrefs.GetInt("Gift") != 10 || PlayerPrefs.GetInt("Coin") != 10)
                {
                    currentMoney = missionGold[currentMis] + PlayerPrefs.GetInt("nn");
                }
                else
                {
                    currentMoney = missionGold[currentMis];
                }
            }

        }
        else
        {
            watchadBtngold.SetActive(false);
            watchAdBtnTroops.SetActive(false);
            mainCam.GetComponent<BlurOptimized>().enabled = false;
            // In the sandbox both sides get equal budgets and the orc selection and budget panels
            // are shown.
            currentMoney = 3500;
            orcCurrentMoney = 3500;
            sandbmaxTroops = 45;
            enemySelectPanel.SetActive(true);
            goldOrc.gameObject.SetActive(true);
            possibleOrcs.gameObject.SetActive(true);
            possibleOrcsGoldPanel.SetActive(true);
            possibleOrcsPanel.SetActive(true);
        }
        // These keys are given the value 10 when they read 0. Elsewhere, 10 means the default
        // state and any other stored value turns on the matching bonus or unlock.
        if (PlayerPrefs.GetInt("VIP") == 0)
        {
            PlayerPrefs.SetInt("VIP", 10);
        }
        if (PlayerPrefs.GetInt("Levels", 0) == 0)
        {
            PlayerPrefs.SetInt("Levels", 10);
        }
        if (PlayerPrefs.GetInt("Gift", 0) == 0)
        {
            PlayerPrefs.SetInt("Gift", 10);
        }
        if (PlayerPrefs.GetInt("Coin", 0) == 0)
        {
            PlayerPrefs.SetInt("Coin", 10);
        }
        if (PlayerPrefs.GetInt("People", 0) == 0)
        {
            PlayerPrefs.SetInt("People", 10);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerPrefs.GetInt("shipin", 0) == 1)//免广告跳过
        {
            // Refills the gold budget once, then writes 2 so this branch does not run again on
            // later frames.
            currentMoney = missionGold[currentMis] + PlayerPrefs.GetInt("nn");
            PlayerPrefs.SetInt("shipin", 2);
        }
        // The potion counts are read from PlayerPrefs every frame, so changes written elsewhere
        // appear without refreshing the UI.
        healPotTxt.text = "" + PlayerPrefs.GetInt("Heal");
        killPottxt.text = "" + PlayerPrefs.GetInt("KillOne");

        money.text = currentMoney + " $";
        goldOrc.text = orcCurrentMoney + " $";

        if (PlayerPrefs.GetInt("missions") == 1)
        {       
            // Shows the troop cap with 2 extra slots when Gift or People is not 10. Example:
            // maxTroops 10 displays "n/12". The spawn check below uses the same rule for tmax.
            if (PlayerPrefs.GetInt("Gift") != 10 || PlayerPrefs.GetInt("People") != 10)
            {
                fieldTroops.text = troopsonField + "/" + (maxTroops[currentMis] + 2);
            }
            else
            {                                            
                fieldTroops.text = troopsonField + "/" + maxTroops[currentMis];
            }
                        
        
        }
        else
        {
            if (PlayerPrefs.GetInt("Gift") != 10 || PlayerPrefs.GetInt("People") != 10)
            {
              
                fieldTroops.text = troopsonField + "/" + (sandbmaxTroops+ 2);
            }
            else
            {              
                fieldTroops.text = troopsonField + "/" + sandbmaxTroops;
            }

            // The orc counter always shows the base sandbox cap, while orc spawns are checked
            // against stmax.
            possibleOrcs.text = orcsInField + "/" + sandbmaxTroops;
            if (PlayerPrefs.GetInt("Gift") != 10 || PlayerPrefs.GetInt("Coin") != 10)
            {
                canplay = true;
            }
            else
            {
                canplay = true;
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
           
            // Converts to a top-left screen origin, but only mouse is written here; the raycast
            // uses the raw mouse position.
            mouse = new Vector2(Input.mousePosition.x, (Screen.height - Input.mousePosition.y));

            // Passing the touch's fingerId checks the touch pointer and -1 checks the mouse, so
            // taps on UI elements do not also spawn a unit.
            if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
            {

                if (myGameState == GameState.BeforePlay)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit info;

                    // The ray length is limited to 200 units; on a miss info stays default with a
                    // null collider, so neither spawn branch runs.
                    if (Physics.Raycast(ray, out info, 200))
                    {
                        pos = info.point;
                    }
                    // Caps are calculated on each click: tmax for missions uses the Gift/People
                    // bonus and stmax for the sandbox uses the Gift/Coin bonus. Example:
                    // sandbmaxTroops 45 becomes 47.
                    int tmax = maxTroops[currentMis];
                    int stmax = sandbmaxTroops;
                    if (PlayerPrefs.GetInt("Gift") != 10 || PlayerPrefs.GetInt("People") != 10)
                    {
                       
                        tmax = maxTroops[currentMis] + 2;
                    }
                    if (PlayerPrefs.GetInt("Gift") != 10 || PlayerPrefs.GetInt("Coin") != 10)
                    {
                      
                        stmax = sandbmaxTroops + 2;
                    }
                    
                    // Human units may only be placed on colliders not tagged "blocker", and orc
                    // units only on ones that are. This tag therefore divides the map into the two
                    // sides' placement zones.
                    if (info.collider != null && info.collider.tag != "blocker" && humanspawn == true)
                    {                     
                       
     
                        if (PlayerPrefs.GetInt("missions") == 1)
                        {
                            
                            // Spawning needs a selected prefab, enough gold and a free slot.
                            // Example: 400 gold and a price of 150 allow two units; the third
                            // click fails at 100 gold.
                            if (spawntroop != null && currentMoney >= prices[currentTroop] && troopsonField < tmax)
                            {
                                
                                troopsonField++;
                                currentMoney = currentMoney - prices[currentTroop];
                                Debug.Log("___++_____" + prices[currentTroop]);
                                Debug.Log("___--___" + currentMoney);
                                money.text = currentMoney + " $";
                                // The rotation is built from raw quaternion components rather than
                                // from Euler angles, so it differs from the identity rotation that
                                // orc spawns use.
                                Instantiate(spawntroop, pos, new Quaternion(0, 180, 0, 0));
                                audioSource.PlayOneShot(pop);
                            }
                        }
                        else
                        {

                            if (spawntroop != null && currentMoney >= prices[currentTroop] && troopsonField < stmax)
                            {
                                
                                
                                troopsonField++;
                                currentMoney -= prices[currentTroop];
                                Instantiate(spawntroop, pos, new Quaternion(0, 180, 0, 0));
                                audioSource.PlayOneShot(pop);
                            }
                        }

                    }
                    else if (info.collider != null && info.collider.tag == "blocker" && humanspawn == false)
                    {
                       
                        // The orc cap is compared against stmax, the same figure that limits human
                        // units in the sandbox.
                        if (spawntroop != null && orcCurrentMoney >= orcprices[currentTroop] && orcsInField < stmax)
                        {
                            
                            orcsInField++;
                            orcCurrentMoney -= orcprices[currentTroop];
                            Instantiate(spawntroop, pos, Quaternion.identity);
                            audioSource.PlayOneShot(pop);
                            
                        }
                    }


                }
            }
        }
    }
    public void DoubleGoldCoin()
    {
        // Each purchase method gets the current Android activity through UnityPlayer and calls the
        // named Java method on it. The using blocks release the JNI references, and any result is
        // not returned here.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("DoubleGoldCoin");
            }
        }
        Debug.Log("请求购买双倍金币");
    }

    /// <summary>
    /// Only hides the panel; the purchase result is applied through the PlayerPrefs values that
    /// other methods read.
    /// </summary>
    public void CloseDoubleCoin()
    {
        DoubleGoldCoinPanel.SetActive(false);
    }

    public void AddPeo()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("AddPeople");
            }
        }
        Debug.Log("请求增加人数");
    }

    public void CloseAddPeople()
    {
        AddPeoPanel.SetActive(false);
    }
    public void UnlockTheCharacters()
    {

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("UnlockTheCharacters");
            }
        }
        Debug.Log("请求解锁所有人物");
    }

    public void CloseUnlockTheCharactersPanel()
    {
        UnlockTheCharactersPanel.SetActive(false);
    }

    public void UnlockAllLevels()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("UnlockAllLevels");
            }
        }
        Debug.Log("请求解锁所有关卡");
    }

    public void DiscountgiftBag()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("Discountgift");
            }
        }
        Debug.Log("请求购买折扣礼包");

    }

    public void CloseDiscountgiftBagPanel()
    {

        DiscountgiftBagPanel.SetActive(false);
        // Reloading the scene runs Awake and Start again, so the newly stored PlayerPrefs values
        // take effect.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

    }

    public void CloseLevels()
    {

        UnlockAllLevelsPanel.SetActive(false);
    }

    public void TopUpVIP()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("TopUpVIP");
            }
        }
        Debug.Log("请求充值VIP");

        // The VIP panel is hidden as soon as the request is sent, before any purchase result
        // exists.
        VIPPanel.SetActive(false);

    }

    public void CloseVipPanel()
    {
        VIPPanel.SetActive(false);
    }


    /// <summary>
    /// Writing 1 under the key marks that troop as unlocked; OnTroopsSpawn reads the same key built
    /// from the troop index, so the key must be the index as a string.
    /// </summary>
    public void OnTroopsSpawnCallBack(string key)
    {
        PlayerPrefs.SetInt(key, 1);
        Debug.Log("解锁人物成功");
    }
    public void OnTroopsSpawn(int i)
    {
        // A troop whose key is not 1 cannot be selected; instead, an unlock request is sent to the
        // Android activity with the index as text, and selection waits for a later click after the
        // flag is set.
        if (PlayerPrefs.GetInt(i.ToString()) != 1)
        {

            Debug.Log("看视频解锁人物" + i);
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("UNlook",i.ToString());
                }
            }
        }

        else
        {
            currentTroop = i;
            spawntroop = troops[i];
            humanspawn = true;
            // Choosing any unlocked troop hides the notice that the "play" button shows for
            // mission index 10.
            if (noteChanges.activeSelf)
            {
                noteChanges.SetActive(false);
            }
        }                              
    }

    /// <summary>
    /// Orc selection has no unlock check; humanspawn false switches clicks to the blocker-tagged
    /// zone and orcprices.
    /// </summary>
    public void OnEnemyTroopsSpawn(int i)
    {            
        currentTroop = i;
        spawntroop = enemies[i];
        humanspawn = false;
    }
    public void BeginBattle()
    {
        

        // Both tags must match at least one object, so a battle with units on only one side cannot
        // start.
        if (GameObject.FindGameObjectsWithTag("Player").Length > 0 && GameObject.FindGameObjectsWithTag("Enemy").Length > 0)
        {
            myGameState = GameState.Playing;
            touchpad.SetActive(true);
            pauseBtn.SetActive(true);
            // Retarget is called on every AI in the scene so each unit picks its targets now that
            // the fight has begun.
            foreach (AI troop in FindObjectsOfType<AI>())
            {

                troop.Retarget();
            }

            foreach (GameObject go in turnOffUI)
            {
                go.SetActive(false);
            }

            if (PlayerPrefs.GetInt("missions") == 1)
            {
                panelGo.SetActive(true);
            }
        }
        else
        {
            addSomeTroopsTxt.SetActive(true);
            // Invoke locates the method by its string name, so renaming Turnoferis would silently
            // leave the hint visible.
            Invoke("Turnoferis", 1.5f);
            Debug.Log("Add some troops!");
        }
    }

    void Turnoferis()
    {
        addSomeTroopsTxt.SetActive(false);
    }
    public void BtnClicked(string name)
    {

        ///层级里有哪个物体点击了调用函数里的哪个物体
        switch (name)
        {
            case "VIP":

                // The panel opens only while VIP still holds the default value 10 that Start
                // writes.
                if (PlayerPrefs.GetInt("VIP") == 10)
                {
                    VIPPanel.SetActive(true);
                }

                break;

            case "DoubleCoin":
                DoubleGoldCoinPanel.SetActive(true);

                break;

            case "AddPel":
                AddPeoPanel.SetActive(true);
                break;

            case "restart":
                if (PlayerPrefs.GetInt("Gift") != 10)
                {
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                }
                else
                {
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

                }
                break;

            case "play":
                if (canplay == true)
                {
                    missionPanel.SetActive(false);
                    mainCam.GetComponent<BlurOptimized>().enabled = false;
                    // The bonus values are truncated to integers. Example: missionGold 2000 gives
                    // 300 gold, and maxTroops 15 gives (int)(1.5 + 1) = 2 troops.
                    rwgold = (int)(missionGold[currentMis] * 0.15f);
                    rwtroops = (int)((maxTroops[currentMis] * 0.1f)+ 1);
                    rewardAdCoins.text = "+ " + rwgold;
                    rewardAdtroops.text = "+ " + rwtroops;
                }
                
                // These checks run even when canplay is false, so the first mission's tutorial and
                // the notice for mission index 10 can still appear.
                if (currentMis == 0)
                {
                    tutorPanel.SetActive(true);
                    mainCam.GetComponent<BlurOptimized>().enabled = true;
                }
                if (currentMis == 10)
                {
                    noteChanges.SetActive(true);
                    infernaryPanel.SetActive(false);
                    specialPanel.SetActive(true);
                    
                }
                break;

            case "tuto":
                // The Length check comes first so the click after the last page closes the panel.
                // Example: with 3 pages, clicks one to three hide a page each and the fourth
                // closes it.
                if (tutind == tutorials.Length)
                {
                    tutorPanel.SetActive(false);
                    mainCam.GetComponent<BlurOptimized>().enabled = false;
                }
                if (tutind < tutorials.Length)
                {
                    tutorials[tutind].SetActive(false);
                    tutind++;
                }
                break;

            case "menu":
                loadingScreen.SetActive(true);

                SceneManager.LoadScene(0);
                break;

            case "Pause":
                pausePanel.SetActive(true);
                mainCam.GetComponent<BlurOptimized>().enabled = true;
                GameObject.Find("music").GetComponent<AudioSource>().Pause();
                // A time scale of 0 freezes time-scaled movement while the panel is open;
                // "closePause" sets it back to 1.
                Time.timeScale = 0;
                print("暂停");
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        jo.Call("Zanting");
                    }
                }
                break;

            case "closePause":

                pausePanel.SetActive(false);
                GameObject.Find("music").GetComponent<AudioSource>().UnPause();
                mainCam.GetComponent<BlurOptimized>().enabled = false;

                Time.timeScale = 1;
                break;

            case "Ranged":
                infernaryPanel.SetActive(false);
                rangedPanel.SetActive(true);
                specialPanel.SetActive(false);
                cavalryPanel.SetActive(false);
                siegePanel.SetActive(false);
                break;

           

            case "Infernary":
                infernaryPanel.SetActive(true);
                rangedPanel.SetActive(false);
                specialPanel.SetActive(false);
                cavalryPanel.SetActive(false);
                siegePanel.SetActive(false);
                break;

            case "Cavalry":
                infernaryPanel.SetActive(false);
                rangedPanel.SetActive(false);
                specialPanel.SetActive(false);
                cavalryPanel.SetActive(true);
                siegePanel.SetActive(false);
                break;
            case "Special":
                infernaryPanel.SetActive(false);
                rangedPanel.SetActive(false);
                specialPanel.SetActive(true);
                cavalryPanel.SetActive(false);
                siegePanel.SetActive(false);
                break;

            case "Siege":
                infernaryPanel.SetActive(false);
                rangedPanel.SetActive(false);
                specialPanel.SetActive(false);
                cavalryPanel.SetActive(false);
                siegePanel.SetActive(true);
                break;

            case "orcInf":
                infernaryOrc.SetActive(true);
                rangedOrc.SetActive(false);
                speicalOrcs.SetActive(false);
                cavalryOrcs.SetActive(false);
                siegeOrcs.SetActive(false);


                break;
            case "orcRang":
                infernaryOrc.SetActive(false);
                rangedOrc.SetActive(true);
                speicalOrcs.SetActive(false);
                cavalryOrcs.SetActive(false);
                siegeOrcs.SetActive(false);
                break;
            case "orcCavalry":
                infernaryOrc.SetActive(false);
                rangedOrc.SetActive(false);
                speicalOrcs.SetActive(false);
                cavalryOrcs.SetActive(true);
                siegeOrcs.SetActive(false);
                break;
            case "orcSpecial":
                infernaryOrc.SetActive(false);
                rangedOrc.SetActive(false);
                speicalOrcs.SetActive(true);
                cavalryOrcs.SetActive(false);
                siegeOrcs.SetActive(false);
                break;
            case "orcSiege":
                infernaryOrc.SetActive(false);
                rangedOrc.SetActive(false);
                speicalOrcs.SetActive(false);
                cavalryOrcs.SetActive(false);
                siegeOrcs.SetActive(true);
                break;

            case "Next":
                // The index advances only below the last mission, but money is reset afterward in
                // either case.
                if (currentMis < missions.Length - 1)
                {
                    currentMis++;

                    // A mission up to the stored progress is shown; a later one is also shown when
                    // Levels is not 10. Otherwise, a locked message replaces the title and canplay
                    // is cleared. This branch does not set canplay back to true, unlike the
                    // matching one in "Prev".
                    if (currentMis <= PlayerPrefs.GetInt("currentMission"))
                    {
                        if (PlayerPrefs.GetInt("Rus") == 1)
                        {
                            missionText.text = rusmissionnames[currentMis];
                        }
                        else
                        {
                            missionText.text = missionnames[currentMis];
                        }
                        foreach (GameObject mis in missions)
                        {
                            mis.SetActive(false);
                        }
                        missions[currentMis].SetActive(true);
                    }
                    else if (PlayerPrefs.GetInt("Levels") != 10)
                    {
                        if (PlayerPrefs.GetInt("Rus") == 1)
                        {
                            missionText.text = rusmissionnames[currentMis];
                        }
                        else
                        {
                            missionText.text = missionnames[currentMis];
                        }
                        foreach (GameObject mis in missions)
                        {
                            mis.SetActive(false);
                        }
                        missions[currentMis].SetActive(true);
                    }
                    else
                    {
                        missionText.text = "请先完成前一个任务！";
                        canplay = false;
                    }




                    // Uses the same terrain rule as Start: mission indices 10 to 19 use
                    // terrains[1].
                    if (currentMis > 9 && currentMis < 20)
                    {
                        terrains[0].SetActive(false);
                        terrains[1].SetActive(true);
                    }
                    else
                    {

                        terrains[0].SetActive(true);
                        terrains[1].SetActive(false);
                    }
                }
                // The budget is recalculated for the selected mission and always includes "nn",
                // without the Gift/Coin check used in Start.
                currentMoney = missionGold[currentMis] + PlayerPrefs.GetInt("nn");
                break;
            case "Prev":
                if (currentMis > 0)
                {
                    currentMis--;
                    if (currentMis <= PlayerPrefs.GetInt("currentMission"))
                    {
                        if (PlayerPrefs.GetInt("Rus") == 1)
                        {
                            missionText.text = rusmissionnames[currentMis];
                        }
                        else
                        {
                            missionText.text = missionnames[currentMis];
                        }
                        foreach (GameObject mis in missions)
                        {
                            mis.SetActive(false);
                        }
                        missions[currentMis].SetActive(true);
                        // Returning to a reachable mission re-enables "play" after a locked one
                        // had blocked it.
                        canplay = true;
                    }
                    else if (PlayerPrefs.GetInt("Levels") != 10)
                    {
                        if (PlayerPrefs.GetInt("Rus") == 1)
                        {
                            missionText.text = rusmissionnames[currentMis];
                        }
                        else
                        {
                            missionText.text = missionnames[currentMis];
                        }
                        foreach (GameObject mis in missions)
                        {
                            mis.SetActive(false);
                        }
                        missions[currentMis].SetActive(true);
                    }
                    else
                    {
                        missionText.text = "请先完成前一个任务！";
                        canplay = false;
                    }




                    if (currentMis > 9 && currentMis < 20)
                    {
                        terrains[0].SetActive(false);
                        terrains[1].SetActive(true);
                    }
                    else
                    {

                        terrains[0].SetActive(true);
                        terrains[1].SetActive(false);
                    }
                }
                currentMoney = missionGold[currentMis] + PlayerPrefs.GetInt("nn");
                break;
            case "heal":
                if (PlayerPrefs.GetInt("Heal") > 0)
                {
                    GameObject.Find("healsfx").GetComponent<AudioSource>().Play();
                    // Every Player-tagged unit is restored to its maxhp, and the light effect
                    // spawns at the first one found and is destroyed after 3.5 seconds.
                    GameObject[] goToHeal = GameObject.FindGameObjectsWithTag("Player");
                    GameObject go = Instantiate(heallight, goToHeal[0].transform.position, Quaternion.identity);
                    Destroy(go, 3.5f);
                    foreach (GameObject gos in goToHeal)
                    {
                        gos.GetComponent<AI>().health = gos.GetComponent<AI>().maxhp;
                    }
                    PlayerPrefs.SetInt("Heal", PlayerPrefs.GetInt("Heal") - 1);
                }
                break;
            case "killone":
                if (PlayerPrefs.GetInt("KillOne") > 0)
                {
                    // The charge is used up whenever an enemy exists, even if none had health
                    // above 0 and nothing was hit.
                    if (GameObject.FindGameObjectWithTag("Enemy") != null)
                    {
                        GameObject[] goToKill = GameObject.FindGameObjectsWithTag("Enemy");

                        foreach (GameObject gos in goToKill)
                        {
                            // Only the first living enemy in the returned order takes 300 damage;
                            // the break stops the loop after that one.
                            if (gos.GetComponent<AI>().health > 0)
                            {
                                gos.GetComponent<AI>().health -= 300;
                                GameObject go = Instantiate(killfx, gos.transform.position, Quaternion.identity);
                                Destroy(go, .5f);
                                GameObject.Find("dirtexpl").GetComponent<AudioSource>().Play();

                                break;
                            }
                        }
                        PlayerPrefs.SetInt("KillOne", PlayerPrefs.GetInt("KillOne") - 1);
                    }
                }
                break;
            default:
                break;
        }
    }

    public void GameWon()
    {
        if (PlayerPrefs.GetInt("missions") == 1)
        {
            // Progress advances only while the stored value is below the last mission index and
            // only when this mission is the one after it. Example: stored 4 and currentMis 4 moves
            // both to 5 and pays 20 + 5*4 = 40 diamonds; replaying an earlier mission pays without
            // advancing.
            if (missions.Length - 1 > PlayerPrefs.GetInt("currentMission"))
            {
                if (currentMis + 1 > PlayerPrefs.GetInt("currentMission"))
                {
                    currentMis++;
                    Debug.Log(currentMis);
                    PlayerPrefs.SetInt("currentMission", PlayerPrefs.GetInt("currentMission") + 1);
                    diamonds += (20 + currentMis * 4);
                    earnedTxt.text = "+ " + (20 + currentMis * 4);
                    earnmultyTxt.text = "+ " + (20 + currentMis * 4);
                }
                else
                {
                    diamonds += (20 + currentMis * 4);
                    earnedTxt.text = "+ " + (20 + currentMis * 4);
                    earnmultyTxt.text = "+ " + (20 + currentMis * 4);
                }

            }
            else
            {
                diamonds += (20 + currentMis * 4);
                earnedTxt.text = "+ " + (20 + currentMis * 4);
                earnmultyTxt.text = "+ " + (20 + currentMis * 4);
            }
            // The same formula gives both reward fields in mission mode. Example: currentMis 3
            // gives 32.
            rewardfromad = 20 + currentMis * 4;
            reward = 20 + currentMis * 4;
            WinPanel.SetActive(true);
            print("胜利");
            AdMander.Instance.GameEnd();
        }

        else
        {
            // A sandbox win pays a flat 10 diamonds, with 20 shown as the larger figure.
            adcounter++;
            diamonds += 10;
            BattleOverHumanWon.SetActive(true);
        
            earnedTxt.text = "+ " + 10;
            earnmultyTxt.text = "+ " + 20;
            rewardfromad =  20;
            reward = 10;
        }
        youEarned.SetActive(true);
        mainCam.GetComponent<BlurOptimized>().enabled = true;

        // Saving here keeps the awarded diamonds even if the scene is reloaded or left right away.
        PlayerPrefs.SetInt("Diamonds", diamonds);
    }

    public void GameLost()
    {

        // A loss pays 10 diamonds in both modes, and only mission mode calls
        // AdMander.Instance.GameEnd.
        diamonds += 10;
        if (PlayerPrefs.GetInt("missions") == 1)
        {
            LosePanel.SetActive(true);
            print("失败");
            AdMander.Instance.GameEnd();

        }
        else
        {

            adcounter++;
            BattleOverOrcsWon.SetActive(true);

        }
        // These fixed amounts are set for both modes, matching the sandbox win figures in GameWon.
        rewardfromad =  20;
        reward = 10;
        earnmultyTxt.text = "+ " + 20;
        earnedTxt.text = "+ " + 10;
        youEarned.SetActive(true);
        mainCam.GetComponent<BlurOptimized>().enabled = true;

        PlayerPrefs.SetInt("Diamonds", diamonds);
    }
}
