/*
 * Sends the game's analytics events: each public Raise method builds one or more small string
 * dictionaries and hands them to AnalyticsController.Instance. Each dictionary always holds
 * exactly two keys, "action" and "label". The label is usually a fixed prefix, a space and the
 * caller's value. When one occurrence carries several facts, each fact is sent as its own event,
 * in a fixed order. Categories group the events: Scene for race and combat, Buy for purchases, Ads
 * for rewarded ads, Interface for menus and popups, and Timer for session time. The class keeps no
 * state besides its single lazily created instance.
 */
using System.Collections.Generic;
using GALMEZA.Services.Analytics;

namespace Core
{
    /// <summary>
    /// Класс отвечающий за логгирование через Аналитику и отправку ивентов
    /// </summary>
    public class EventManager
    {
        /// <summary>
        /// Holds the single instance; it stays null until Instance is first read.
        /// </summary>
        private static EventManager _instance;

        /// <summary>
        /// Creates the instance on first access and returns that same object on every later access.
        /// </summary>
        public static EventManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EventManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get an EventManager.
        /// </summary>
        private EventManager() { }

        /// <summary>
        /// Райза ивента об убийстве бота ботом
        /// </summary>
        /// <param name="trackID">номер арены</param>
        /// <param name="killerID">тип убийцы</param>
        /// <param name="victimID">тип убитого</param>
        public void RaiseBotKillBot(string trackID, string killerID, string victimID)
        {
            // The category is passed to LogEvent as its first argument, while the action goes
            // inside each dictionary under the "action" key.
            string category = "Scene";
            string action = "Bot";

            // Three separate dictionaries are needed because each logged event carries a single
            // label, so one kill becomes three events that share the same action.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            Dictionary<string, string> parametersKiller = new Dictionary<string, string>();
            Dictionary<string, string> parametersVictim = new Dictionary<string, string>();

            parameters.Add("action", action);
            // For example, trackID "5" gives the label "BotKilledBotOnTrack 5"; a null id
            // adds nothing, leaving only the prefix and the space.
            parameters.Add("label", "BotKilledBotOnTrack " + trackID);
            parametersKiller.Add("action", action);
            parametersKiller.Add("label", "BotInTankKilledBot " + killerID);
            parametersVictim.Add("action", action);
            parametersVictim.Add("label", "BotKilledBotInTank " + victimID);
            // Logged in a fixed order: track first, then killer tank, then victim tank.
            AnalyticsController.Instance.LogEvent(category, parameters);
            AnalyticsController.Instance.LogEvent(category, parametersKiller);
            AnalyticsController.Instance.LogEvent(category, parametersVictim);
        }

        /// <summary>
        /// Райза ивента об убийстве игрока ботом
        /// </summary>
        /// <param name="trackID">номер арены</param>
        /// <param name="botID">тип убийцы</param>
        /// <param name="playerID">тип убитого</param>
        public void RaiseBotKillPlayer(string trackID, string botID, string playerID)
        {
            string category = "Scene";
            string action = "Bot";

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            Dictionary<string, string> parametersBot = new Dictionary<string, string>();
            Dictionary<string, string> parametersPlayer = new Dictionary<string, string>();

            parameters.Add("action", action);
            // The ids are appended exactly as passed, with no formatting, so "3" gives
            // "BotKilledPlayerOnTrack 3".
            parameters.Add("label", "BotKilledPlayerOnTrack " + trackID);
            parametersBot.Add("action", action);
            parametersBot.Add("label", "BotInTankKilledPlayer " + botID);
            parametersPlayer.Add("action", action);
            parametersPlayer.Add("label", "BotKilledPlayerInTank " + playerID);

            // As with bot-on-bot kills, the track event is sent first, then the killer's tank,
            // then the victim's tank.
            AnalyticsController.Instance.LogEvent(category, parameters);
            AnalyticsController.Instance.LogEvent(category, parametersBot);
            AnalyticsController.Instance.LogEvent(category, parametersPlayer);
        }

        /// <summary>
        /// Райза ивента о смерти бота
        /// </summary>
        /// <param name="trackID">номер арены</param>
        public void RaiseBotDead(string trackID)
        {
            // Single-event pattern used by most methods below: one dictionary with the action and
            // a prefixed label, then one LogEvent call.
            string category = "Scene";
            string action = "Bot";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            parameters.Add("label", "BotDeathOnTrack " + trackID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        ///  Райза ивента о подборе собота о усилении ботом
        /// </summary>
        /// <param name="trackID">номер арены</param>
        public void RaiseBotPickPowerUp(string trackID)
        {
            string category = "Scene";
            string action = "Bot";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            // The label is the only part that changes between the bot's power-up pickup and its
            // power-up use.
            parameters.Add("label", "BotPickedUpPowerUpOnTrack " + trackID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        ///  Райза ивента о использование собота усиления бота
        /// </summary>
        /// <param name="trackID">номер арены</param>
        public void RaiseBotUsePowerUp(string trackID)
        {
            string category = "Scene";
            string action = "Bot";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            parameters.Add("label", "BotUsedPowerUpOnTrack " + trackID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента о том что игрок попал во врага
        /// </summary>
        public void RaisePlayerHitEnemy(string trackID)
        {
            string category = "Scene";
            // Combat events between the player and enemies use the action "Enemy" and are kept
            // apart from the "Bot" events above.
            string action = "Enemy";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            parameters.Add("label", "HitEnemyOnTrack " + trackID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента о том что игрока ранили
        /// </summary>
        public void RaisePlayerGetHit(string trackID)
        {
            string category = "Scene";
            string action = "Enemy";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            parameters.Add("label", "GettingHitOnTrack " + trackID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента на убийство игрока
        /// </summary>
        public void RaisePlayerKillEnemy(string enemyPosition, string tankID)
        {
            string category = "Scene";
            string action = "Enemy";
         
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            Dictionary<string, string> parametersTank = new Dictionary<string, string>();

            parameters.Add("action", action);
            // enemyPosition and tankID are appended as given; two events are sent, the one built
            // from enemyPosition first.
            parameters.Add("label", "PlayerKilledEnemyOnTrack " + enemyPosition);
            parametersTank.Add("action", action);
            parametersTank.Add("label", "PlayerInTankKilledEnemy " + tankID);

            AnalyticsController.Instance.LogEvent(category, parameters);
            AnalyticsController.Instance.LogEvent(category, parametersTank);
        }

        /// <summary>
        /// Райза ивента конца гонки
        /// </summary>
        public void RaisePlayerEndOfRace(string trackID, string playerRaceTime, string winnerRaceTime, string winnerMaxParamName)
        {
            // One race end produces four events in this order: track, player time, winner time,
            // and the winner's top parameter name.
            string category = "Scene";
            string action = "Player";

            Dictionary<string, string> parametersPlayer = new Dictionary<string, string>();
            Dictionary<string, string> parametersWinner = new Dictionary<string, string>();
            Dictionary<string, string> parametersTemp = new Dictionary<string, string>();
            Dictionary<string, string> param = new Dictionary<string, string>();

            parametersPlayer.Add("action", action);
            parametersPlayer.Add("label", "EndOfRaceOnTrack " + trackID);
            parametersWinner.Add("action", action);
            // Race times arrive as strings and are appended verbatim, so their format depends
            // entirely on the caller.
            parametersWinner.Add("label", "EndOfRaceTimer " + playerRaceTime);
            parametersTemp.Add("action", action);
            parametersTemp.Add("label", "EndOfRaceTimerWinner " + winnerRaceTime);
            param.Add("action", action);
            param.Add("label", "EndOfRaceWinnerMaxParameter " + winnerMaxParamName);

            AnalyticsController.Instance.LogEvent(category, parametersPlayer);
            AnalyticsController.Instance.LogEvent(category, parametersWinner);
            AnalyticsController.Instance.LogEvent(category, parametersTemp);
            AnalyticsController.Instance.LogEvent(category, param);
        }

        /// <summary>
        /// Райза ивента о смерти
        /// </summary>
        public void RaisePlayerDeathOnTrack(string trackID, string tankID)
        {
            string category = "Scene";
            string action = "Player";

            Dictionary<string, string> parametersTrack = new Dictionary<string, string>();
            Dictionary<string, string> parametersTank = new Dictionary<string, string>();

            parametersTrack.Add("action", action);
            parametersTrack.Add("label", "PlayerDeathOnTrack " + trackID);
            parametersTank.Add("action", action);
            parametersTank.Add("label", "PlayerDeathInTank " + tankID);

            AnalyticsController.Instance.LogEvent(category, parametersTrack);
            AnalyticsController.Instance.LogEvent(category, parametersTank);
        }

        /// <summary>
        /// Райза ивента о переключении окна гонки
        /// </summary>
        public void RaisePlayerReturnToRace(string trackID, string raceTime)
        {
            string category = "Scene";
            // Uses the action "Overlay": one plain event, then one timing event for the same
            // category.
            string action = "Overlay";

            Dictionary<string, string> parametersState = new Dictionary<string, string>();
            Dictionary<string, string> parametersRaceTime = new Dictionary<string, string>();

            parametersState.Add("action", action);
            parametersState.Add("label", "ReturnToRaceOnTrack " + trackID);
            parametersRaceTime.Add("action", action);
            parametersRaceTime.Add("label", "ReturnToRaceOnTrackInRaceTime " + trackID);

            AnalyticsController.Instance.LogEvent(category, parametersState);

            // raceTime must be an integer string: int.Parse throws for text such as "12.5" or for
            // null, and by then the first event has already been sent.
            AnalyticsController.Instance.LogTiming(category, int.Parse(raceTime), parametersRaceTime);
        }

        /// <summary>
        /// Райза ивента о нажатии на училение
        /// </summary>
        public void RaisePlayerActivatePowerUp(string trackID, string powerUpID, string raceTime)
        {
            string category = "Scene";
            string action = "Overlay";

            // Four dictionaries: three go to LogEvent and the fourth goes to LogTiming together
            // with the parsed race time.
            Dictionary<string, string> parametersClick = new Dictionary<string, string>();
            Dictionary<string, string> parametersPowerUp = new Dictionary<string, string>();
            Dictionary<string, string> parametersTimer = new Dictionary<string, string>();
            Dictionary<string, string> parameRaceTime = new Dictionary<string, string>();

            parametersClick.Add("action", action);
            parametersClick.Add("label", "onClick ActivatedPowerUpOnTrack " + trackID);

            parametersPowerUp.Add("action", action);
            parametersPowerUp.Add("label", "onClick ActivatedPowerUp " + powerUpID);
            parametersTimer.Add("action", action);
            parametersTimer.Add("label", "onClick ActivatedPowerUpTimer " + raceTime);
            parameRaceTime.Add("action", action);
            parameRaceTime.Add("label", "onClick ActivatedPowerUpOnTrackInRaceTime " + trackID);

            AnalyticsController.Instance.LogEvent(category, parametersClick);
            AnalyticsController.Instance.LogEvent(category, parametersPowerUp);
            AnalyticsController.Instance.LogEvent(category, parametersTimer);
            // The same int.Parse rule applies here; if parsing fails, the three events above have
            // already been logged and the timing event is not.
            AnalyticsController.Instance.LogTiming(category, int.Parse(raceTime), parameRaceTime);
        }

        /// <summary>
        /// Райза ивента о подборе собота о усилении игроком
        /// </summary>
        /// <param name="trackID">номер арены</param>
        public void RaisePlayerPickupItem(string trackID)
        {
            string category = "Scene";
            string action = "Player";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            // Logged for any object the player picks up; only the track id is recorded.
            parameters.Add("label", "PickedUpObjectOnTrack " + trackID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// райза ивента о том что игрока переместили
        /// </summary>
        /// <param name="trackID">номер арены</param>
        public void RaisePlayerChangePosition(string trackID)
        {
            string category = "Scene";
            string action = "Player";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            // Only the track is recorded, not the old or new position.
            parameters.Add("label", "ChangePositionOnTrack " + trackID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента о завершении круга
        /// </summary>
        /// <param name="trackID"> номер арены</param>
        public void RaisePlayerCompleteLap(string trackID)
        {
            string category = "Scene";
            string action = "Player";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            parameters.Add("label", "CompleteLapOnTrack " + trackID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента об отмене игрока на гонке
        /// </summary>
        /// <param name="trackID"> номер арены</param>
        public void RaisePlayerLeftRace(string trackID)
        {
            string category = "Scene";
            string action = "Player";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            // Records only the track the player left; no race time is included.
            parameters.Add("label", "LeftInRaceOnTrack " + trackID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента старте трека
        /// </summary>
        public void RaiseStartRace(string sessionTime, string trackID)
        {
            string category = "Scene";
            string action = "Player";

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            Dictionary<string, string> parametersTrack = new Dictionary<string, string>();

            parameters.Add("action", action);
            // sessionTime is appended verbatim, and the session event is sent before the track
            // event.
            parameters.Add("label", "StartRace " + sessionTime);
            parametersTrack.Add("action", action);
            parametersTrack.Add("label", "StartRaceOnTrack " + trackID);

            AnalyticsController.Instance.LogEvent(category, parameters);
            AnalyticsController.Instance.LogEvent(category, parametersTrack);
        }

        public void RaisePlayerLeftConnections(string trackID)
        {
        }

        /// <summary>
        /// Райза ивента об улучшении параметра танка
        /// </summary>
        public void RaiseUpgradeParam(string paramName, string tankID)
        {
            // Purchase events use the category "Buy"; the ads methods below use the same action
            // "Tank" with the category "Ads".
            string category = "Buy";
            string action = "Tank";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            // Both values go into one label; for example, paramName "Armor" and tankID "2" give
            // "Upgrade Armor in Tank 2".
            parameters.Add("label", "Upgrade " + paramName + " in Tank " + tankID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента об улучшении параметра танка до максимума
        /// </summary>
        public void RaiseUpgradeParamToMax(string paramName, string tankID)
        {
            string category = "Buy";
            string action = "Tank";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            // Same layout as the single upgrade, with the prefix "UpgradeToMax" in place of
            // "Upgrade".
            parameters.Add("label", "UpgradeToMax " + paramName + " in Tank " + tankID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента о просмотре рекламы за улучшение параметра
        /// </summary>
        public void RaiseWatchAdsForUpgrade(string paramName, string tankID)
        {
            string category = "Ads";
            string action = "Tank";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            // Differs from the plain upgrade only in its category and label prefix, so the two can
            // be counted apart.
            parameters.Add("label", "WatchAdsForUpgrade " + paramName + " in Tank " + tankID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента о просмотре рекламы за максимальное улучшение параметра
        /// </summary>
        public void RaiseWatchAdsFormMaxUpgrade(string paramName, string tankID)
        {
            string category = "Ads";
            string action = "Tank";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            parameters.Add("label", "WatchAdsForMaxUpgrade " + paramName + " in Tank " + tankID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента об ожидании игроков в танке
        /// </summary>
        public void RaiseWaitingForPlayersConnectionInTank(string tankID)
        {
            // Multiplayer lobby events are grouped under the action "SceneMultiplayer" in the
            // Interface category.
            string category = "Interface";
            string action = "SceneMultiplayer";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            parameters.Add("label", "WaitingforPlayersConnectionInTank " + tankID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента о покупки танка
        /// </summary>
        public void RaiseOnBuyTank(string tankID)
        {
            string category = "Buy";
            string action = "Tank";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            // The tank id is the only variable part of the label.
            parameters.Add("label", "BuyTank " + tankID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента о просмотре добы за танк
        /// </summary>
        public void RaiseWatchAdsForTank(string tankID)
        {
            string category = "Ads";
            string action = "Tank";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            parameters.Add("label", "WatchAdsForTank " + tankID);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента о подключение подключения к GP
        /// </summary>
        public void RaiseGooglePlayConnected()
        {
            string category = "Interface";
            string action = "MainMenu";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            // The label is fixed and carries no id, so every connection is counted under the same
            // label.
            parameters.Add("label", "GPconnection");

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза окончания рейса с определнной позиций
        /// </summary>
        public void RaiseEndRaceStatistic(string position)
        {
            string category = "Interface";
            string action = "StatisticsInTheEnd";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            // position is appended as given, so "1" gives "EndRaceStatisticsOnPosition 1".
            parameters.Add("label", "EndRaceStatisticsOnPosition " + position);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        public void RaiseStartRaceByAD(string tankID)
        {
        }

        /// <summary>
        /// Райза об автоматическом открытии RateUs
        /// </summary>
        public void RaiseRateUsAutoOpen()
        {
            string category = "Interface";
            string action = "RateUs";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            // Auto and manual openings share the action "RateUs" and differ only in their label.
            parameters.Add("label", "RateUs AutoOpen");

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза выбора действия на попап с рейтингом
        /// </summary>
        public void RaiseRateUsPickAnswer(string answer)
        {
            string category = "Interface";
            string action = "RateUs";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            // answer is appended after "RateUs onClick ", so each choice shows up as its own
            // label.
            parameters.Add("label", "RateUs onClick " + answer);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза о ручном окрытии Rate Us
        /// </summary>
        public void RaiseRateUsManualOpen()
        {
            string category = "Interface";
            string action = "RateUs";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("action", action);
            parameters.Add("label", "RateUs PlayerOpen");

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента о нажатии на кнопку звуков
        /// </summary>
        public void RaiseSoundChangeState(bool isActive)
        {
            string category = "Interface";
            string action = "MainMenu";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            // The state is joined with no space, so true gives the label "SoundButton toggleOn".
            string onOff = isActive ? "On" : "Off";

            parameters.Add("action", action);
            parameters.Add("label", "SoundButton toggle" + onOff);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза ивента о нажатии на кнопку музычки
        /// </summary>
        public void RaiseMusicChangeState(bool isActive)
        {
            string category = "Interface";
            string action = "MainMenu";

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            // The same joining as for sound: false gives "MusicButton toggleOff".
            string onOff = isActive ? "On" : "Off";

            parameters.Add("action", action);
            parameters.Add("label", "MusicButton toggle" + onOff);

            AnalyticsController.Instance.LogEvent(category, parameters);
        }

        /// <summary>
        /// Райза всплывающего окна с таймером по окончанию энергии
        /// </summary>
        public void RaisePopupEnergyOpen()
        {
            // This popup logs under two categories: Timer for the minute-bucketed event and
            // Interface for the total count.
            string category = "Interface";
            string categoryTimer = "Timer";
            string action = "EndOfEnergy";

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            Dictionary<string, string> parametersTime = new Dictionary<string, string>();

            // Session length in whole minutes, taken from AnalyticHelper; a value of 12 gives the
            // label "EndOfEnergy Open 12".
            int sessionTime = AnalyticHelper.GetSessionTimeInMinutes();

            parameters.Add("action", action);
            parameters.Add("label", "EndOfEnergy Open " + sessionTime);

            parametersTime.Add("action", action);
            parametersTime.Add("label", "EndOfEnergy Open All");

            // The Timer event with the minutes is sent first, then the fixed "EndOfEnergy Open
            // All" event that counts every opening.
            AnalyticsController.Instance.LogEvent(categoryTimer, parameters);
            AnalyticsController.Instance.LogEvent(category, parametersTime);
        }
    }
}
