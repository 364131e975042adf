using System;
using System.Collections.Generic;

namespace renvaRia.World
{
    /// <summary>
    /// Provides an easier method of storing the collision results of an EntityPositional or derived object.
    /// </summary>
    /// <typeparam name="T">The type of object being collided, must be a subclass of EntityPositional.</typeparam>
    public struct CollisionType<T> where T : EntityPositional
    {
        /// <summary>
        /// Stores the parent entities and lists of masks involved in the collision.
        /// </summary>
        public Dictionary<T, List<CollisionMask>> Masks;
        /// <summary>
        /// Stores only the parent entities involved in the collision, to make iteration fewer steps and smoother.
        /// </summary>
        public List<T> Parents;
        /// <summary>
        /// When true, indicates whether a collision of this type took place.
        /// </summary>
        public bool Occurred;

        /// <summary>
        /// Constructs a particular CollisionType.
        /// </summary>
        /// <param name="pOccured">Defines that a collision of this type took place.</param>
        public CollisionType(bool pOccured = false)
        {
            // The parameterless default() value leaves these null, so AddCollision then throws.
            // Only this constructor sets them up.
            Parents = new List<T>();
            Masks = new Dictionary<T, List<CollisionMask>>();
            Occurred = pOccured;
        }

        /// <summary>
        /// Log a collision in the given parent object using the specified mask.
        /// </summary>
        /// <param name="pParent">The parent object involved in the collision.</param>
        /// <param name="pMask">The mask involved in the collision.</param>
        public void AddCollision(T pParent, CollisionMask pMask)
        {
            Occurred = true;
            // Parents and Masks keys are kept in step, each parent appearing once. A repeated
            // parent only gets another mask added.
            if (Parents.IndexOf(pParent) < 0)
            {
                Parents.Add(pParent);
                Masks.Add(pParent, new List<CollisionMask>());
            }
            // The same mask may be listed more than once for a parent.
            Masks[pParent].Add(pMask);
        }
    }
}
