using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Abstract class for input sources. Extend this if you want to
    /// implement AI controlled cars.
    /// </summary>
    public abstract class BaseControlInput : ScriptableObject
    {
        #region Fields

        public bool IsFlinging = false;

        #endregion Fields

        #region Abstracts

        public abstract bool IsPlayer { get; }

        #endregion Abstracts

        #region Public Methods

        /// <summary>
        /// Subclasses apply their input to the given car. IsPlayer tells the player's source apart
        /// from AI sources.
        /// </summary>
        public abstract void Drive(Car car);

        #endregion Public Methods
    }
}
