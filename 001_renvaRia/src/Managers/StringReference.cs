/*
 * Names one stored string by database, key and position within that key's list, as
 * ResourceManager.GetString takes them.
 */
using System;

namespace renvaRia.Managers
{
    public struct StringReference
    {
        public int Database;
        public int Index;
        public int Position;

        public StringReference(int pDatabase, int pIndex, int pPosition = 0)
        {
            Database = pDatabase;
            Index = pIndex;
            Position = pPosition;
        }
    }
}
