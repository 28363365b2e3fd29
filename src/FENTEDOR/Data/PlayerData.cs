/*
 * Holds one player's saved progress: skill levels, currency, chosen country and ball, daily reward
 * flags, best score, and the indices of unlocked countries and balls. It is marked serializable so
 * its public fields can be written and read as a whole, and the parameterless constructor builds a
 * new player's starting state.
 */
using System.Collections.Generic;
using UnityEngine;
namespace FENTEDOR.Data {
    [System.Serializable]
    public class PlayerData {
        public string userID;
        public string fbName;
        /// <summary>
        /// Best score for the player; Score raises it only when a finished run beats it.
        /// </summary>
        public int score;


        //Skill
        public int speedLv;
        public int lifeLv;
        public int fireballLv;
        public int freezeLv;

        //Currency
        public int gold;
        public int gem;
        public string name;
        public string number;

        public int selectedCountry;
        public int selectedBall;

        //Daily Gacha
        public bool gotDailyGacha;

        //Daily Share
        public bool gotDailyShare;
        public int numberOfClaim;
        public bool isShareSuccess;
        public float intervalInSecond;
        public long lastShareTime;

        public List<int> unlockedCountryList = new List<int>();
        public List<int> unlockedBallList = new List<int>();



        /// <summary>
        /// Sets skills, gold and selections from the arguments but leaves both unlock lists empty,
        /// unlike the parameterless constructor, and leaves gem and score at zero.
        /// </summary>
        public PlayerData(int speedLv, int lifeLv, int fireballLv, int freezeLv, int gold, int selectedCountry, int selectedBall) {
            this.speedLv = speedLv;
            this.lifeLv = lifeLv;
            this.fireballLv = fireballLv;
            this.freezeLv = freezeLv;
            this.gold = gold;
            this.selectedCountry = selectedCountry;
            this.selectedBall = selectedBall;
            unlockedBallList = new List<int>();
            unlockedCountryList = new List<int>();
        }

        public PlayerData() {
            //Initialize skill level
            speedLv = 1;
            lifeLv = 1;
            fireballLv = 1;
            freezeLv = 1;

            //Initialize currency (preset based on requirement)
            gold = 100;
            gem = 0;

            //Select 1st Country & Ball
            selectedCountry = 0;
            selectedBall = 0;

            //First Country & Ball Unlocked
            unlockedBallList = new List<int>();
            // Index 0 is unlocked in each list, so the default selection of country 0 and ball 0
            // is already owned.
            unlockedBallList.Add(0);
            unlockedCountryList = new List<int>();
            unlockedCountryList.Add(0);

            score = 0;
        }


        /// <summary>
        /// Sorts both unlock lists ascending in place, so [3, 0, 2] becomes [0, 2, 3].
        /// </summary>
        public void SortList() {
            unlockedBallList.Sort();
            unlockedCountryList.Sort();
        }
    }



}
