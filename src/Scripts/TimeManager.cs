/*
 * Scales Unity's frame and fixed time steps by static multipliers. The general multiplier applies
 * to every value, and the player and enemy steps also multiply in their own factor. For example,
 * general 0.5 and enemy 2 give an enemy step equal to Time.deltaTime. The static members need no
 * instance.
 */
using UnityEngine;

namespace GarnoNo
{
    public class TimeManager
    {
        public static float GeneralTimeMultiplier = 1;
        public static float EnemyTimeMultiplier = 1;
        public static float PlayerTimeMultiplier = 1;
        
        protected static TimeManager _instance;
        protected TimeManager() { }
        protected static TimeManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TimeManager();
                }
                return _instance;
            }
        }

        public static float DeltaTime
        {
            get { return Time.deltaTime * GeneralTimeMultiplier; }
        }

        public static float FixedDeltaTime
        {
            get { return Time.fixedDeltaTime * GeneralTimeMultiplier; }
        }

        public static float PlayerDeltaTime
        {
            get { return DeltaTime * PlayerTimeMultiplier; }
        }

        public static float EnemyDeltaTime
        {
            get { return DeltaTime * EnemyTimeMultiplier; }
        }
    }
}
