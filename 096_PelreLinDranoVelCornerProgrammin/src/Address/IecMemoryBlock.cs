/*
 * Tracks which parts of one 64-bit region are in use, keeping a flag for each bit, byte, word,
 * double word and long word. Set and Reset keep these five levels consistent: marking a unit also
 * marks every smaller unit inside it and every larger unit containing it, while clearing a unit
 * clears everything inside it and releases a larger unit only once none of its pieces remain
 * marked. Get reads a single flag.
 */
using System;

namespace PelreLin.DranoVel.CornerProgramming.Address
{
    public class IecMemoryBlock
    {
        /// <summary>
        /// Returns one stored flag; an index beyond that level's count (64, 8, 4, 2 or 1) makes
        /// GetValue throw IndexOutOfRangeException.
        /// </summary>
        public bool Get(LocationPrefix location, int index)
        {
            bool ret = (bool)ary[(int)location].GetValue(index);

            return ret;
        }

        /// <summary>
        /// Only ever writes true, so repeating a call on an already marked unit changes nothing.
        /// </summary>
        public void Set(LocationPrefix location, int index)
        {
            ary[(int)location].SetValue(true, index);

            switch(location)
            {
                case LocationPrefix.X:
                    // Right shifts map a bit to its containing units: bit 13 gives byte 1, word 0,
                    // double word 0 and long word 0.
                    ary[(int)LocationPrefix.B].SetValue(true, index >> 3);
                    ary[(int)LocationPrefix.W].SetValue(true, index >> 4);
                    ary[(int)LocationPrefix.D].SetValue(true, index >> 5);
                    ary[(int)LocationPrefix.L].SetValue(true, index >> 6);
                    break;
                case LocationPrefix.B:
                    // The left shift gives the byte's first bit, so byte 3 marks bits 24 to 31
                    // before marking word 1, double word 0 and long word 0.
                    for (int i = index << 3; i < (index << 3) + 8; i++)
                        ary[(int)LocationPrefix.X].SetValue(true, i);
                    ary[(int)LocationPrefix.W].SetValue(true, index >> 1);
                    ary[(int)LocationPrefix.D].SetValue(true, index >> 2);
                    ary[(int)LocationPrefix.L].SetValue(true, index >> 3);
                    break;
                case LocationPrefix.W:
                    for (int i = index << 4; i < (index << 4) + 16; i++)
                        ary[(int)LocationPrefix.X].SetValue(true, i);
                    for (int i = index << 1; i < (index << 1) + 2; i++)
                        ary[(int)LocationPrefix.B].SetValue(true, i);
                    ary[(int)LocationPrefix.D].SetValue(true, index >> 1);
                    ary[(int)LocationPrefix.L].SetValue(true, index >> 2);
                    break;
                case LocationPrefix.D:
                    for (int i = index << 5; i < (index << 5) + 32; i++)
                        ary[(int)LocationPrefix.X].SetValue(true, i);
                    for (int i = index << 2; i < (index << 2) + 4; i++)
                        ary[(int)LocationPrefix.B].SetValue(true, i);
                    for (int i = index << 1; i < (index << 1) + 2; i++)
                        ary[(int)LocationPrefix.W].SetValue(true, i);
                    ary[(int)LocationPrefix.L].SetValue(true, index >> 1);
                    break;
                case LocationPrefix.L:
                    for (int i = index << 6; i < (index << 6) + 64; i++)
                        ary[(int)LocationPrefix.X].SetValue(true, i);
                    for (int i = index << 3; i < (index << 3) + 8; i++)
                        ary[(int)LocationPrefix.B].SetValue(true, i);
                    for (int i = index << 2; i < (index << 2) + 4; i++)
                        ary[(int)LocationPrefix.W].SetValue(true, i);
                    for (int i = index << 1; i < (index << 1) + 2; i++)
                        ary[(int)LocationPrefix.D].SetValue(true, i);
                    break;
                // Values outside the five names never get here, because the array access on the
                // first line already throws for them.
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears a unit and every smaller unit inside it, then clears each larger containing unit
        /// only if all units of the cleared unit's own level inside it are also clear, so a byte
        /// stays marked while any of its other bits is still set.
        /// </summary>
        public void Reset(LocationPrefix location, int index)
        {
            ary[(int)location].SetValue(false, index);

            // Accumulates an OR over sibling flags; it is reset before each test so an earlier hit
            // cannot keep the next larger unit marked.
            bool tmp = false;

            switch (location)
            {
                case LocationPrefix.X:
                    // index >> 3 << 3 rounds down to the byte's first bit: for bit 13 this scans
                    // bits 8 to 15 and clears byte 1 only if all eight are false.
                    for (int i = index >> 3 << 3; i < (index >> 3 << 3) + 8; i++)
                        tmp |= (bool)ary[(int)LocationPrefix.X].GetValue(i);
                    if (tmp == false)
                        ary[(int)LocationPrefix.B].SetValue(false, index >> 3);

                    tmp = false;
                    for (int i = index >> 4 << 4; i < (index >> 4 << 4) + 16; i++)
                        tmp |= (bool)ary[(int)LocationPrefix.X].GetValue(i);
                    if (tmp == false)
                        ary[(int)LocationPrefix.W].SetValue(false, index >> 4);

                    tmp = false;
                    for (int i = index >> 5 << 5; i < (index >> 5 << 5) + 32; i++)
                        tmp |= (bool)ary[(int)LocationPrefix.X].GetValue(i);
                    if (tmp == false)
                        ary[(int)LocationPrefix.D].SetValue(false, index >> 5);

                    tmp = false;
                    for (int i = index >> 6 << 6; i < (index >> 6 << 6) + 64; i++)
                        tmp |= (bool)ary[(int)LocationPrefix.X].GetValue(i);
                    if (tmp == false)
                        ary[(int)LocationPrefix.L].SetValue(false, index >> 6);

                    break;
                case LocationPrefix.B:
                    for (int i = index << 3; i < (index << 3) + 8; i++)
                        ary[(int)LocationPrefix.X].SetValue(false, i);
                    tmp = false;
                    // Larger units are judged from byte flags alone, which depends on the byte
                    // flags matching their bits; byte 5 checks bytes 4 and 5 before clearing word
                    // 2.
                    for (int i = index >> 1 << 1; i < (index >> 1 << 1) + 2; i++)
                        tmp |= (bool)ary[(int)LocationPrefix.B].GetValue(i);
                    if (tmp == false)
                        ary[(int)LocationPrefix.W].SetValue(false, index >> 1);
                    tmp = false;
                    for (int i = index >> 2 << 2; i < (index >> 2 << 2) + 4; i++)
                        tmp |= (bool)ary[(int)LocationPrefix.B].GetValue(i);
                    if (tmp == false)
                        ary[(int)LocationPrefix.D].SetValue(false, index >> 2);
                    tmp = false;
                    for (int i = index >> 3 << 3; i < (index >> 3 << 3) + 8; i++)
                        tmp |= (bool)ary[(int)LocationPrefix.B].GetValue(i);
                    if (tmp == false)
                        ary[(int)LocationPrefix.L].SetValue(false, index >> 3);
                    break;
                case LocationPrefix.W:
                    // Clears the word's 16 bits and two bytes, then tests words in pairs for the
                    // double word and in fours for the long word.
                    for (int i = index << 4; i < (index << 4) + 16; i++)
                        ary[(int)LocationPrefix.X].SetValue(false, i);
                    for (int i = index << 1; i < (index << 1) + 2; i++)
                        ary[(int)LocationPrefix.B].SetValue(false, i);
                    tmp = false;
                    for (int i = index >> 1 << 1; i < (index >> 1 << 1) + 2; i++)
                        tmp |= (bool)ary[(int)LocationPrefix.W].GetValue(i);
                    if (tmp == false)
                        ary[(int)LocationPrefix.D].SetValue(false, index >> 1);
                    tmp = false;
                    for (int i = index >> 2 << 2; i < (index >> 2 << 2) + 4; i++)
                        tmp |= (bool)ary[(int)LocationPrefix.W].GetValue(i);
                    if (tmp == false)
                        ary[(int)LocationPrefix.L].SetValue(false, index >> 2);
                    break;
                case LocationPrefix.D:
                    for (int i = index << 5; i < (index << 5) + 32; i++)
                        ary[(int)LocationPrefix.X].SetValue(false, i);
                    for (int i = index << 2; i < (index << 2) + 4; i++)
                        ary[(int)LocationPrefix.B].SetValue(false, i);
                    for (int i = index << 1; i < (index << 1) + 2; i++)
                        ary[(int)LocationPrefix.W].SetValue(false, i);
                    tmp = false;
                    for (int i = index >> 1 << 1; i < (index >> 1 << 1) + 2; i++)
                        tmp |= (bool)ary[(int)LocationPrefix.D].GetValue(i);
                    if (tmp == false)
                        ary[(int)LocationPrefix.L].SetValue(false, index >> 1);
                    break;
                case LocationPrefix.L:
                    // The long word covers the whole region, so everything below it is cleared and
                    // nothing above needs checking.
                    for (int i = index << 6; i < (index << 6) + 64; i++)
                        ary[(int)LocationPrefix.X].SetValue(false, i);
                    for (int i = index << 3; i < (index << 3) + 8; i++)
                        ary[(int)LocationPrefix.B].SetValue(false, i);
                    for (int i = index << 2; i < (index << 2) + 4; i++)
                        ary[(int)LocationPrefix.W].SetValue(false, i);
                    for (int i = index << 1; i < (index << 1) + 2; i++)
                        ary[(int)LocationPrefix.D].SetValue(false, i);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// One array per level, indexed by the LocationPrefix integer value, so this order must
        /// match X, B, W, D, L; each length is how many units of that width fit in 64 bits, and all
        /// flags start false.
        /// </summary>
        Array[] ary = { Array.CreateInstance(typeof(bool), 64),
            Array.CreateInstance(typeof(bool), 8),
            Array.CreateInstance(typeof(bool), 4),
            Array.CreateInstance(typeof(bool), 2),
            Array.CreateInstance(typeof(bool), 1)
        };

    }
}
