/*
 * Runs the in-game clock, kept as the current world's time in GameSave, and the HUD and lighting
 * that follow it. Initialize works out the 6 AM start of the current day (previousDay) and the
 * next day, sets up lights and counters, and fires OnDayStart on first load. Each Update moves the
 * clock forward by frame time. It holds the clock at 23:50 until the local player, or in
 * multiplayer every networked player, is ready to sleep, and calls DayEnd at midnight. It then
 * fires OnHourChange and refreshes the texts, light colour, intensity and rotation, and the
 * weather icon. DayStart moves to the next day's 6 AM.
 */
using System;
using System.Linq;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Wish
{
    /// <summary>
    /// The very early execution order runs this Update before default-ordered scripts, so they read
    /// this frame's advanced clock.
    /// </summary>
    [DefaultExecutionOrder(-10000)]
    public class DayCycle : SingletonBehaviour<DayCycle>, IInitializeOnSceneLoad
    {
        /// <summary>
        /// dayEnd is added to the hour in LerpLightSettings once the clock has passed midnight, so
        /// 00:30 is looked up as hour 24.
        /// </summary>
        public const int dayStart = 6;
        public const int dayEnd = 24;

        /// <summary>
        /// Inspector slider. Its change callback sets the clock to this fraction of 24 hours after
        /// previousDay, so 0.5 gives 6 PM.
        /// </summary>
        [Header("Time Settings")]
        [SerializeField, Range(0, 1), OnValueChanged("SetNormalizedTime")]
        private float _normalizedTime = 0;

        /// <summary>
        /// Displayed currency values, which ease toward the saved counts in UpdateMoneyText instead
        /// of jumping to them.
        /// </summary>
        private float moneyCount;
        private float ticketsCount;
        private float orbsCount;

        /// <summary>
        /// When false, Update stops moving the clock but still runs the 23:50 hold, the end-of-day
        /// check and all UI refreshes.
        /// </summary>
        public bool IncrementTime { get; set; } = true;

        /// <summary>
        /// These two values replace the light table's result only while OverrideLightSettings is
        /// true.
        /// </summary>
        public float OverrideIntensity { get; set; } = 1;
        public Color OverrideColor { get; set; } = Color.white;


        [Header("Light Settings")] [SerializeField]
        private Light _globalLight;

        public Light GlobalLight => _globalLight;
        [SerializeField] LightSettings[] _lightSettings;

        
        /// <summary>
        /// Fixed light used in place of any table when the day cycle is switched off in play
        /// settings.
        /// </summary>
        LightSettings _dayLightSettings = new LightSettings()
        {
            globalLightColor = Color.white,
            globalLightIntensity = 1.05f,
            hour = 0,
        };        

        /// <summary>
        /// Set by SetLightSettings and cleared by RemoveLightSettings. When non-null it decides the
        /// final light values, while OutsideLightIntensity is still taken from _lightSettings.
        /// </summary>
        LightSettings[] _overrideLightSettings;
        public bool rotateLight = true;

        
        [SerializeField] private Vector3 _dayStartRotation;
        [SerializeField] private Vector3 _dayEndRotation;
        
        [Header("References")]
        [SerializeField]
        private TextMeshProUGUI _dayTMP;

        [SerializeField] private TextMeshProUGUI _weekdayTMP;
        [SerializeField] private TextMeshProUGUI _timeTMP;
        [SerializeField] private TextMeshProUGUI _moneyTMP;
        [SerializeField] private TextMeshProUGUI _ticketsTMP;
        [SerializeField] private TextMeshProUGUI _orbsTMP;
        
        [SerializeField] private GameObject _money;
        [SerializeField] private GameObject _tickets;
        [SerializeField] private GameObject _orbs;

        [SerializeField] private Image _weatherImage;
        [SerializeField] private Sprite _dayImage;
        [SerializeField] private Sprite _nightImage;
        [SerializeField] private Sprite _rainingDayImage;
        [SerializeField] private Sprite _rainingNightImage;

        /// <summary>
        /// previousDay is 6 AM of the current in-game day and nextDay is 24 hours later. The day
        /// counts as over when Time reaches nextDay's midnight.
        /// </summary>
        private DateTime previousDay;
        private DateTime nextDay;
        private bool dayStarted;
        /// <summary>
        /// Kept between frames. If the table search finds no later entry, the index from the
        /// previous frame is used again.
        /// </summary>
        private int currentLight;
        private GameObject sunDialLightGO;
        private Tween shakeTimeTween;
        private Vector2 originalTimePosition;
        /// <summary>
        /// Reset on every hour change so the half-hour OnHourChange fires only once per hour.
        /// </summary>
        private bool sent30MinuteEvent;

        public DateTime Time
        {
            get => SingletonBehaviour<GameSave>.Instance.CurrentWorld.time;
            set => SingletonBehaviour<GameSave>.Instance.CurrentWorld.time = value;
        }
        /// <summary>
        /// Counts days across years at 28 per year. Year 2, day 3 gives 3 + 28 = 31. This matches
        /// UpdateTime, which keeps the calendar inside February days 1 to 28.
        /// </summary>
        public static int Day => SingletonBehaviour<GameSave>.Instance.CurrentWorld.time.Day + (SingletonBehaviour<GameSave>.Instance.CurrentWorld.time.Year - 1) * 28; //One year is 28 days



        public float NormalizedTime
        {
            // Seconds since previousDay divided by one day. 6 AM gives 0, 6 PM gives 0.5 and
            // midnight gives 0.75.
            get => (float) (Time - previousDay).TotalSeconds / 86400f;
            set => Time = previousDay.AddSeconds(value * 86400f);
        }

        public static float TimeMultiplier => PlaySettingsManager.PlaySettings.daySpeed / 38f / 60f / 60f;

        public float OutsideLightIntensity { get; private set; }

        public bool TransitioningDays { get; set; }
        public bool OverrideLightSettings { get; set; }
        public bool Raining { get; set; }
        public TownType CurrentTownType { get; set; }
        public bool WorldRaining => SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("Raining");

        private void Update()
        {
            // Nothing runs until Initialize has completed and a local player exists.
            if (!_initialized || !Player.Instance)
            {
                return;
            }

            if (TransitioningDays)
            {
                return;
            }

            // Stays true in single player, so there only Player.Instance.ReadyToSleep can end the
            // day.
            var allPlayersReadyToSleep = true;
            
            
            if(GameManager.Multiplayer)
            {
                
                foreach (NetworkPlayer player in NetworkGameManager.Instance.networkPlayers.Values)
                {
                    if(!player.networkObject.readyToSleep)
                    {
                        allPlayersReadyToSleep = false;
                        break;
                    }
                }
            }

            // Before 23:00 the clock always runs. From 23:00 in multiplayer it runs only once
            // every networked player is ready to sleep. Only a single-player game or the host
            // advances it here.
            if (allPlayersReadyToSleep || Time.Hour < 23)
            {
                if (IncrementTime)
                {
                    if (!GameManager.Multiplayer || GameManager.Host)
                    {                    
                        
                        // The last ten minutes run at half speed. With daySpeed 60, one real
                        // second adds 60 in-game seconds, or 30 from 23:50 on.
                        if (Time.Hour >= 23 && Time.Minute >= 50)
                        {
                            Time = Time.AddSeconds(UnityEngine.Time.deltaTime * PlaySettingsManager.PlaySettings.daySpeed * 0.5f);
                        }
                        else
                        {
                            Time = Time.AddSeconds(UnityEngine.Time.deltaTime * PlaySettingsManager.PlaySettings.daySpeed);
                        }
                    }
                }
            }

            if (Time.Hour >= 23)
            {
                if (Time.Minute >= 50)
                {
                    // From 23:50, a player who is not ready pulls the clock back to 23:50 on
                    // previousDay's date, so the day cannot roll over. In multiplayer this happens
                    // only while no day end is in progress.
                    if (GameManager.Multiplayer && NetworkGameManager.Instance.networkPlayers.Count >= 1)
                    {
                        if (!DayEnding && !allPlayersReadyToSleep)
                        {
                            Time = new DateTime(previousDay.Year, previousDay.Month, previousDay.Day, 23, 50, 0,
                                DateTimeKind.Utc).ToUniversalTime();
                        }
                    }
                    else
                    {
                        if (!Player.Instance.ReadyToSleep)
                        {
                            Time = new DateTime(previousDay.Year, previousDay.Month, previousDay.Day, 23, 50, 0,
                                DateTimeKind.Utc).ToUniversalTime();
                        }
                    }
                }
            }

            // The day is over once the clock reaches midnight of the next day.
            if (Time >= nextDay.Date)
            {
                // At midnight DayEnd is called at most once, guarded by DayEnding. If the players
                // are not ready, the clock is pulled back to 23:50 instead.
                if (GameManager.Multiplayer && NetworkGameManager.Instance.networkPlayers.Count >= 1)
                {
                    if (!DayEnding)
                    {
                        if (allPlayersReadyToSleep)
                        {
                            DayEnd();
                        }
                        else
                        {
                            Time = new DateTime(previousDay.Year, previousDay.Month, previousDay.Day, 23, 50, 0,
                                DateTimeKind.Utc).ToUniversalTime();
                        }
                    }
                }
                else
                {
                    // Same rule as the multiplayer branch, but it checks only the local player's
                    // ready flag.
                    if (Player.Instance.ReadyToSleep && !DayEnding)
                    {
                        DayEnd();
                    }
                    else if (!DayEnding)
                    {
                        Time = new DateTime(previousDay.Year, previousDay.Month, previousDay.Day, 23, 50, 0,
                            DateTimeKind.Utc).ToUniversalTime();
                    }
                }
            }

            // previousHour starts at -999, so the first Update always fires OnHourChange. After
            // that it fires on each new hour and once at minute 30.
            if (Time.Hour != previousHour)
            {
                previousHour = Time.Hour;
                sent30MinuteEvent = false;
                OnHourChange?.Invoke(previousHour, Time.Minute);
            }
            else if(Time.Minute == 30 && !sent30MinuteEvent)
            {
                sent30MinuteEvent = true;
                OnHourChange?.Invoke(previousHour, Time.Minute);
            }
            
            _dayTMP.text = "Day " + Day;
            // The weekday name is cut to its first three letters, so "Monday" becomes "Mon".
            // Mathf.Min keeps Substring in range for shorter names.
            var actualText = Time.ToString("dddd");
             _weekdayTMP.text = actualText.Substring(0, Mathf.Min(3, actualText.Length));
            
            UpdateTimeText();
            
            UpdateMoneyText();
            
            if (_globalLight != null)
            {
                if (OverrideLightSettings)
                {
                    _globalLight.color = OverrideColor;
                    _globalLight.intensity = OverrideIntensity;
                }
                else
                {
                    // The light is computed twice. The first pass, on the base table, records
                    // OutsideLightIntensity. The second, on the override table or the base table
                    // again, sets the light actually used.
                    LerpLightSettings(_lightSettings);
                    OutsideLightIntensity = _globalLight.intensity;
                    LerpLightSettings(_overrideLightSettings ?? _lightSettings);
                
                    
                }
                // While the player sleeps, the shader global keeps its last value instead of
                // following the light.
                if (!Player.Instance.Sleeping)
                {
                    Shader.SetGlobalFloat("_GlobalLightIntensity", _globalLight.intensity);
                }
            }
            
            // The night icon shows from 20:00 to 23:59; after midnight the hour is 0 and the day
            // icon returns.
            if (Time.Hour >= 20)
            {
                _weatherImage.sprite = WorldRaining ? _rainingNightImage : _nightImage;
            }
            else
            {
                _weatherImage.sprite = WorldRaining ? _rainingDayImage : _dayImage;
                
            }

        }

        void UpdateMoneyText()
        {
            // Decreases in saved coins snap the display down at once, while increases ease up by a
            // factor of 2 times deltaTime. Showing 100 with 200 saved at deltaTime 0.016 gives 100
            // + 100 × 0.032 = 103.2, displayed as 103. Tickets and orbs follow the same rule
            // below.
            if(moneyCount > SingletonBehaviour<GameSave>.Instance.CurrentWorld.coins)
            {
                moneyCount = SingletonBehaviour<GameSave>.Instance.CurrentWorld.coins;
            }
            else
            {
                moneyCount = Mathf.Lerp(moneyCount, SingletonBehaviour<GameSave>.Instance.CurrentWorld.coins, 2 * UnityEngine.Time.deltaTime);
            }
            _moneyTMP.text = Mathf.RoundToInt(moneyCount).ToString();
            
            if(ticketsCount > SingletonBehaviour<GameSave>.Instance.CurrentWorld.tickets)
            {
                ticketsCount = SingletonBehaviour<GameSave>.Instance.CurrentWorld.tickets;
            }
            else
            {
                ticketsCount = Mathf.Lerp(ticketsCount, SingletonBehaviour<GameSave>.Instance.CurrentWorld.tickets, 2 * UnityEngine.Time.deltaTime);
            }
            _ticketsTMP.text = Mathf.RoundToInt(ticketsCount).ToString();
            
            if(orbsCount > SingletonBehaviour<GameSave>.Instance.CurrentWorld.orbs)
            {
                orbsCount = SingletonBehaviour<GameSave>.Instance.CurrentWorld.orbs;
            }
            else
            {
                orbsCount = Mathf.Lerp(orbsCount, SingletonBehaviour<GameSave>.Instance.CurrentWorld.orbs, 2 * UnityEngine.Time.deltaTime);
            }
            _orbsTMP.text = Mathf.RoundToInt(orbsCount).ToString();
        }
        
        void UpdateTimeText()
        {
            // Minutes are rounded down to tens, so 21:47 shows "09: 40 PM". From 22:00 the text is
            // prefixed with a red colour tag.
            if (Time.Hour >= 22)
            {
                _timeTMP.text = "<color=red>" + Time.ToString("hh: ") + ((Time.Minute / 10) * 10).ToString("00") + Time.ToString(" tt");
            }
            else
            {
                _timeTMP.text = Time.ToString("hh: ") + ((Time.Minute / 10) * 10).ToString("00") + Time.ToString(" tt");
            }
            
            // From 23:00 one endlessly looping shake tween is created. Once the hour is below 23
            // it is killed and the text goes back to the position recorded in Awake.
            if (Time.Hour >= 23)
            {
                if (shakeTimeTween == null)
                {
                    
                    shakeTimeTween = _timeTMP.transform.DOShakePosition(1, 0.75f, 20, 90, false).SetLoops(-1);
                }
            }
            else
            {
                if (shakeTimeTween != null)
                {
                    shakeTimeTween.Kill();
                    _timeTMP.transform.localPosition = originalTimePosition;
                }

                shakeTimeTween = null;
            }
        }

        /// <summary>
        /// OnDayStart fires from DayStart and from the first Initialize. OnDayEnd fires in DayEnd
        /// before the clock is snapped to midnight.
        /// </summary>
        public static UnityAction OnDayStart;
        public static UnityAction OnDayEnd;
        public static UnityAction<int, int> OnHourChange; //new hour int and minute int

        void DayStart()
        {
            UpdateTime();
            OnDayStart?.Invoke();
        }

        public void UpdateTime()
        {
            // Moves forward one day but keeps the calendar inside February days 1 to 28. Leaving
            // February or passing day 28 jumps to 1 February of the next year. For example, 28
            // February of year 1 plus one day is 1 March, which becomes 1 February of year 2, so
            // Day goes from 28 to 29.
            previousDay = previousDay.AddDays(1);
            if(previousDay.Month != 2 || previousDay.Day > 28)
            {
                previousDay = new DateTime(previousDay.Year + 1, 2, 1, 6, 0, 0, DateTimeKind.Utc).ToUniversalTime();
            }
            // The clock restarts at 6 AM of the new day and nextDay is recomputed from it. Without
            // this, Update would see the old time and the old day boundary.
            Time = new DateTime(previousDay.Year, previousDay.Month, previousDay.Day, 6, 0, 0, DateTimeKind.Utc).ToUniversalTime();
            nextDay = previousDay.AddDays(1);
            // Only the owner writes progress. Every flag from Day1 to the current day is set
            // again, not only the newest one.
            if (GameManager.Owner)
            {
                for (int i = 1; i <= Day; i++)
                {
                    SingletonBehaviour<GameSave>.Instance.SetProgressBoolWorld("Day" + i, true, true);
                }
            }
        }

        private void Awake()
        {
            // The untouched position of the time text is recorded before any shake tween can move
            // it.
            originalTimePosition = _timeTMP.transform.localPosition;
        }

        private bool _initialized;

        public void Initialize()
        {
            // Expects scene objects named GlobalLight, which must carry a Light, and SunDialLight,
            // which may be absent.
            _globalLight = GameObject.Find("GlobalLight").GetComponent<Light>();
            sunDialLightGO = GameObject.Find("SunDialLight");
            SetInitialTime();
            // Makes the override table equal to the base table and sets soft shadows at strength
            // 0.5.
            SetLightSettings(_lightSettings);
            // Counters start at the saved values, so the HUD does not count up from zero after a
            // load.
            moneyCount = SingletonBehaviour<GameSave>.Instance.CurrentWorld.coins;
            orbsCount = SingletonBehaviour<GameSave>.Instance.CurrentWorld.orbs;
            ticketsCount = SingletonBehaviour<GameSave>.Instance.CurrentWorld.tickets;
            // Only the currency of the scene's town type is shown. Without scene settings the
            // three objects are left as they were.
            if (SceneSettingsManager.Instance.GetCurrentSceneSettings != null)
            {
                CurrentTownType = SceneSettingsManager.Instance.GetCurrentSceneSettings.townType;
                _money.SetActive(CurrentTownType == TownType.SunHaven);
                _tickets.SetActive(CurrentTownType == TownType.Withergate);
                _orbs.SetActive(CurrentTownType == TownType.Nelvari);
            }

            SetRainingFromSave();
            
            _initialized = true;
            // dayStarted makes Initialize fire OnDayStart only the first time. Later scene loads
            // do not fire it again.
            if (!dayStarted)
            {
                OnDayStart?.Invoke();
            }
            dayStarted = true;
        }

        public int Order => 1;

        #region Raining

        /// <summary>
        /// Rain can start only from day 5 on, and only when LastDayRaining + 2 &lt; Day, for
        /// example after rain on day 10 the earliest next rain is day 13. Then it has a 12.5%
        /// chance. Every other path clears the saved flag. Only the saved flag changes, not
        /// Raining.
        /// </summary>
        public static void RollForRain()
        {
            if (Day >= 5)
            {
                if (SingletonBehaviour<GameSave>.Instance.GetProgressIntWorld("LastDayRaining") + 2 < Day)
                {
                    if (Utilities.Chance(0.125f))
                    {
                        SingletonBehaviour<GameSave>.Instance.SetProgressBoolWorld("Raining", true, true);
                        SingletonBehaviour<GameSave>.Instance.SetProgressIntWorld("LastDayRaining", Day, true);
                        return;
                    }
                }    
            }
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolWorld("Raining", false, true);
        }

        /// <summary>
        /// Updates the live flag and the saved world flag together.
        /// </summary>
        public void SetToRaining(bool raining)
        {
            Raining = raining;
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolWorld("Raining", raining, true);
        }
        
        /// <summary>
        /// With no scene settings or in an interior, Raining is false even when the saved flag is
        /// set. WorldRaining still reads the saved flag.
        /// </summary>
        public void SetRainingFromSave()
        {
            if (SceneSettingsManager.Instance.GetCurrentSceneSettings && !SceneSettingsManager.Instance.GetCurrentSceneSettings.interior)
            {
                Raining = SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("Raining");
            }
            else
            {
                Raining = false;
            }
        }

        #endregion
        
        /// <summary>
        /// Accepts fractional days. It does not move previousDay or nextDay, so crossing midnight
        /// this way leads Update into the end-of-day logic.
        /// </summary>
        public void AddTime(float days)
        {
            Time = Time.AddDays(days);
        }

        public void GoToNextDay()
        {
            DayStart();
        }

        /// <summary>
        /// Without a global light this returns before storing the table, so the override is
        /// silently dropped.
        /// </summary>
        public void SetLightSettings(LightSettings[] newLightSettings)
        {
            if (_globalLight == null)
            {
                return;
            }
            _overrideLightSettings = newLightSettings;
            _globalLight.shadowStrength = .5f;
            _globalLight.shadows = LightShadows.Soft;    
        }

        /// <summary>
        /// Besides clearing the override, this turns light rotation back on.
        /// </summary>
        public void RemoveLightSettings()
        {
            if (_globalLight == null)
            {
                return;
            }
            _overrideLightSettings = null;
            _globalLight.shadows = LightShadows.Soft;
            _globalLight.shadowStrength = .5f;
            rotateLight = true;
        }

        #region LIGHT
        
        /// <summary>
        /// On first initialization, a saved hour from 23:00 through 05:59 becomes 23:00 of the same
        /// date. A save at 02:15 on day 10 therefore resumes at 23:00 on day 10.
        /// </summary>
        private void SetInitialTime()
        {
            int setHour = Time.Hour;
            int setMinute = Time.Minute;
            if (!_initialized)
            {
                if (Time.Hour == 0 || Time.Hour == 23 || (Time.Hour > 0 && Time.Hour < 6))
                {
                    setHour = 23;
                    setMinute = 0;
                }
                Time = new DateTime(Time.Year, Time.Month, Time.Day, setHour, setMinute, Time.Second, DateTimeKind.Utc).ToUniversalTime();   
            }
            
            // Uses today's 6 AM from 6:00 on, otherwise the day before, never below day 1. So 8:30
            // on day 5 gives day 5 at 6 AM, and 3:00 on day 5 gives day 4 at 6 AM.
            previousDay = new DateTime(Time.Year, Time.Month, Math.Max(Time.Hour >= 6 ? Time.Day : Time.Day - 1, 1), 6, 0, 0, DateTimeKind.Utc).ToUniversalTime();
            
            
            nextDay = previousDay.AddDays(1);
            
            // Unlike UpdateTime, this sets the Day flags without checking GameManager.Owner.
            for (int i = 1; i <= Day; i++)
            {
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolWorld("Day" + i, true, true);
            }
        }
        /// <summary>
        /// Picks the light colour and intensity: the fixed day light when the cycle is off, the
        /// only entry of a one-entry table, or an interpolation between the two table entries that
        /// bracket the time. Each result is scaled by the scene's light multiplier. Then it rotates
        /// the light. The search assumes the entries are sorted by ascending hour.
        /// </summary>
        private void LerpLightSettings(LightSettings[] actualLightSettings)
        {
            float multiplier = 1;
            if (SceneSettingsManager.Instance.GetCurrentSceneSettings != null)
            {
                multiplier = SceneSettingsManager.Instance.GetCurrentSceneSettings.globalLightMultiplier;
            }

            if (!PlaySettingsManager.PlaySettings.enableDayCycle)
            {
                _globalLight.color = _dayLightSettings.globalLightColor;
                _globalLight.intensity = _dayLightSettings.globalLightIntensity * multiplier;
                _globalLight.shadowStrength = .6f;
            }
            else if (actualLightSettings.Length == 1)
            {
                _globalLight.color = actualLightSettings[0].globalLightColor;
                _globalLight.intensity = actualLightSettings[0].globalLightIntensity * multiplier;
            }
            else
            {
                var hour = Time.Hour;
                // The clock is past midnight of the current day, so the hour continues past 24 to
                // stay after the evening entries.
                if (Time.Day == nextDay.Day)
                {
                    hour += dayEnd;
                }

                // Finds the first entry i whose following entry starts later than the current
                // hour, then interpolates from entry i to entry i + 1.
                for (int i = 0; i < actualLightSettings.Length - 1; i++)
                {
                    if (actualLightSettings[i + 1].hour > hour)
                    {
                        currentLight = i;
                        break;
                    }
                }

                float currentLightTimestamp = actualLightSettings[currentLight].hour * 3600;
                float nextLightTimestamp = actualLightSettings[currentLight + 1].hour * 3600;

                var timeBetweenLights = nextLightTimestamp - currentLightTimestamp;
                var currentTimeBetweenLights = (hour*3600 + Time.Minute*60 + Time.Second) - currentLightTimestamp;

                // Fraction of the gap between the two entries that has passed. Between entries at
                // 18 (intensity 1) and 21 (intensity 0.4), 19:30 gives 5400 / 10800 = 0.5 and an
                // intensity of 0.7.
                var percent = currentTimeBetweenLights / timeBetweenLights;
                
                // Cutting to whole percents makes the light change in 1% steps instead of every
                // frame.
                percent = (int) (percent * 100f) / 100f;

                _globalLight.color = Color.LerpUnclamped(actualLightSettings[currentLight].globalLightColor,
                    actualLightSettings[currentLight + 1].globalLightColor, percent);
                _globalLight.intensity = Mathf.LerpUnclamped(actualLightSettings[currentLight].globalLightIntensity,
                    actualLightSettings[currentLight + 1].globalLightIntensity, percent) * multiplier;

                if (Raining)
                {
                    // Rain scales the intensity to 75%, caps it at 0.8 and moves the colour 22%
                    // toward blue.
                    _globalLight.intensity = Mathf.Clamp(_globalLight.intensity * 0.75f, 0, 0.8f);
                    _globalLight.color = Color.Lerp(_globalLight.color, Color.blue, 0.22f);
                }
            }

            if (rotateLight)
            {
                float percent = NormalizedTime;
                // The rotation moves in steps of 1 / (100 × table length). A four-entry table
                // moves it in 1/400 steps of the arc from start to end rotation.
                percent = (int) (percent * 100f * actualLightSettings.Length) / (100f * actualLightSettings.Length);
                _globalLight.transform.eulerAngles = Vector3.Slerp(_dayStartRotation, _dayEndRotation, percent);

                if (sunDialLightGO)
                {
                    
                    Light sunDialLight = sunDialLightGO.GetComponent<Light>();
                    // The sun dial follows hand-set keyframes from 05:00 to 12:59. Its intensity
                    // factor is 1 until 10:00 and rises to 1.3 by 13:00. At other hours it keeps
                    // the pose and intensity from the last frame.
                    switch (Time.Hour)
                    {
                        case 5:
                            
                            sunDialLight.transform.eulerAngles = Vector3.Slerp(new Vector3(6.5f, -45.4f, 0), new Vector3(-12.7f, -39.28f, 0), Time.Minute / 60f);
                            
                            sunDialLight.intensity = _globalLight.intensity * Mathf.Lerp(1f, 1f, Time.Minute / 60f);
                            break;
                        case 6:
                            sunDialLight.transform.eulerAngles = Vector3.Slerp(new Vector3(-12.7f, -39.28f, 0), new Vector3(-28.9f, -24.9f, 0), Time.Minute / 60f);
                            
                            sunDialLight.intensity = _globalLight.intensity * Mathf.Lerp(1f, 1f, Time.Minute / 60f);
                            break;
                        case 7:
                            sunDialLight.transform.eulerAngles = Vector3.Slerp(new Vector3(-28.9f, -24.9f, 0), new Vector3(-35f, -4.4f, 0), Time.Minute / 60f);
                            
                            sunDialLight.intensity = _globalLight.intensity * Mathf.Lerp(1f, 1f, Time.Minute / 60f);
                            break;
                        case 8:
                            sunDialLight.transform.eulerAngles = Vector3.Slerp(new Vector3(-35f, -4.4f, 0), new Vector3(-27.2f, 18.1f, 0), Time.Minute / 60f);
                            
                            sunDialLight.intensity = _globalLight.intensity * Mathf.Lerp(1f, 1f, Time.Minute / 60f);
                            break;
                        case 9:
                            sunDialLight.transform.eulerAngles = Vector3.Slerp(new Vector3(-27.2f, 18.1f, 0), new Vector3(-7.4f, 33.9f, 0), Time.Minute / 60f);
                            
                            sunDialLight.intensity = _globalLight.intensity * Mathf.Lerp(1f, 1f, Time.Minute / 60f);
                            break;
                        
                        case 10:
                            sunDialLight.transform.eulerAngles = Vector3.Slerp(new Vector3(-7.4f, 33.9f, 0), new Vector3(15.1f, 41.86f, 0), Time.Minute / 60f);
                            
                            sunDialLight.intensity = _globalLight.intensity * Mathf.Lerp(1f, 1.05f, Time.Minute / 60f);
                            break;
                        case 11:
                            sunDialLight.transform.eulerAngles = Vector3.Slerp(new Vector3(15.1f, 41.86f, 0), new Vector3(35.3f, 41.2f, 0), Time.Minute / 60f);
                            
                            sunDialLight.intensity = _globalLight.intensity * Mathf.Lerp(1.05f, 1.1f, Time.Minute / 60f);
                            break;
                        case 12:
                            sunDialLight.transform.eulerAngles = Vector3.Slerp(new Vector3(35.3f, 41.2f, 0), new Vector3(46.6f, 43.4f, 0), Time.Minute / 60f);

                            sunDialLight.intensity = _globalLight.intensity * Mathf.Lerp(1.1f, 1.3f, Time.Minute / 60f);
                            break;
                    }
                }
            }
            else
            {
                // With rotation off, both lights are fixed 66% along the arc and the sun dial
                // shines at 1.3 times the global intensity.
                _globalLight.transform.eulerAngles = Vector3.Slerp(_dayStartRotation, _dayEndRotation, 0.66f);

                if (sunDialLightGO)
                {
                    var sunDialLight = sunDialLightGO.GetComponent<Light>();
                    sunDialLight.transform.eulerAngles = Vector3.Slerp(_dayStartRotation, _dayEndRotation, 0.66f);
                    
                    sunDialLight.intensity = _globalLight.intensity * 1.3f;
                }
            }
        }
        #endregion

        /// <summary>
        /// Set by DayEnd. It stops DayEnd from running again and stops the 23:50 hold. It is
        /// cleared here only on the skip-screen path.
        /// </summary>
        public bool DayEnding { get; set; } = false;
        
        /// <summary>
        /// OnDayEnd fires first, while the clock still shows the moment midnight was crossed. The
        /// clock is then snapped to 00:00 of nextDay, and the player either skips sleep or passes
        /// out.
        /// </summary>
        private void DayEnd()
        {
            Debug.Log("Day End");
            
            OnDayEnd?.Invoke();
            DayEnding = true;
            Time = new DateTime(nextDay.Year, nextDay.Month, nextDay.Day, 0, 0, 0, DateTimeKind.Utc).ToUniversalTime();
            if (PlaySettingsManager.PlaySettings.skipEndOfDayScreen)
            {
                Player.Instance.SkipSleep();
                DayEnding = false;
            }
            else
            {
                
                Player.Instance.PassOut();
            }
        }

        private int previousHour = -999;

        /// <summary>
        /// Inspector callback for the slider, written through NormalizedTime so that previousDay
        /// stays the anchor.
        /// </summary>
        private void SetNormalizedTime()
        {
            NormalizedTime = _normalizedTime;
        }
    }
}
