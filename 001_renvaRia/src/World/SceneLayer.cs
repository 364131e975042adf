using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace renvaRia.World
{
    /// <summary>
    /// One of the scene's layers: holds its entities in the order they were added, updates and
    /// draws them.
    /// </summary>
    public class SceneLayer
    {
        List<Entity> mEntityList = new List<Entity>();

        public Boolean Add(Entity pObject)
        {
            if (mEntityList.Contains(pObject))
            {
                return false;
            }
            mEntityList.Add(pObject);
            return true;
        }
        public Boolean Remove(Entity pObject)
        {
            return (mEntityList.Remove(pObject));
        }
        /// <summary>
        /// Destroys every entity of the layer through the scene, leaving the layer empty.
        /// </summary>
        public void Clear(Scene pScene)
        {
            List<Entity> tList = new List<Entity>(mEntityList);
            mEntityList.Clear();
            for (Int32 i = 0; i < tList.Count; ++i)
            {
                Entity.Destroy(pScene, tList[i]);
            }
        }
        /// <summary>
        /// A new list each call, so the caller may change it or destroy entities while walking it.
        /// </summary>
        public List<T> List<T>() where T : Entity
        {
            List<T> tList = new List<T>();
            for (Int32 i = 0; i < mEntityList.Count; ++i)
            {
                T tObject = mEntityList[i] as T;
                if (tObject != null)
                {
                    tList.Add(tObject);
                }
            }
            return (tList);
        }
        /// <summary>
        /// Walks the entities present at the start; entities added meanwhile wait for the next
        /// update, and those removed meanwhile (the updating one included) are skipped.
        /// </summary>
        public void Update(Scene pScene)
        {
            List<Entity> tList = new List<Entity>(mEntityList);
            for (Int32 i = 0; i < tList.Count; ++i)
            {
                if (mEntityList.Contains(tList[i]))
                {
                    tList[i].Update(pScene);
                }
            }
        }
        /// <summary>
        /// Like Entity.Draw for its children: the range is split into Count + 1 steps and entity i
        /// draws from pBaseDepth - (i + 1) / pLayerDivision.
        /// </summary>
        public void Draw(SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, Single pBaseDepth, Single pLayerDivision)
        {
            pLayerDivision *= mEntityList.Count + 1;
            for (Int32 i = 0; i < mEntityList.Count; ++i)
            {
                if (mEntityList[i].Visible)
                {
                    mEntityList[i].Draw(pSpriteBatch, pScene, pPosition, pBaseDepth - (i + 1) / pLayerDivision, pLayerDivision);
                }
            }
        }
    }
}
