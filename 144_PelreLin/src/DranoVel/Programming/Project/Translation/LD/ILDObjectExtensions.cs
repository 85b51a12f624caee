/*
 * Attaches side data to ILDObject instances and supplies Reduce steps that rewrite an
 * LdSematicParser's stack. Attached data lives in two static dictionaries, one for strings and one
 * for arbitrary objects, so every caller in the process shares the same entries. The Macro Reduce
 * pops the cells the macro covers, pushes EmptyObject placeholders and then the macro itself. The
 * RightPowerRail Reduce empties the stack at the end of a network.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PelreLin.DranoVel.Programming.Project.Translation.LD
{
    public static class ILDObjectExtensions
    {
        /// <summary>
        /// Static and keyed by the object itself, so an entry outlives any one parser or
        /// translation; nothing in this class removes entries.
        /// </summary>
        private static Dictionary<ILDObject, String> ldObjAttachedData = new Dictionary<ILDObject, string>();

        private static Dictionary<ILDObject, Object> ldObjAttachedData2 = new Dictionary<ILDObject, Object>();

        public static bool HasMethod(this ILDObject objectToCheck, String methodName)
        {
            var type = objectToCheck.GetType();
            // GetMethods returns public methods, inherited ones included, and only the name is
            // compared, so any overload or parameter list counts as a match.
            return Array.Exists(type.GetMethods(), m => m.Name == methodName);
        }

        public static String GetAttachedData(this ILDObject ldObj)
        {
           
            // Returns null both when nothing was attached and when null was stored, so callers
            // cannot tell those two cases apart.
            if (ldObjAttachedData.ContainsKey(ldObj))
            {
                return ldObjAttachedData[ldObj];
            }
            return null;
        }

        public static Object GetAttachedData2(this ILDObject ldObj)
        {
            if (ldObjAttachedData2.ContainsKey(ldObj))
            {
                return ldObjAttachedData2[ldObj];
            }
            return null;
        }
        public static void PutAttachedData(this ILDObject ldObj, String attachedData)
        {
            // Works as an upsert: a second put for the same object replaces the first value
            // instead of throwing on Add.
            if (ldObjAttachedData.ContainsKey(ldObj))
            {
                ldObjAttachedData[ldObj] = attachedData;
            }
            else
            {
                ldObjAttachedData.Add(ldObj, attachedData);
            }
        }

        public static void PutAttachedData2(this ILDObject ldObj, Object attachedData)
        {
            if (ldObjAttachedData2.ContainsKey(ldObj))
            {
                ldObjAttachedData2[ldObj] = attachedData;
            }
            else
            {
                ldObjAttachedData2.Add(ldObj, attachedData);
            }
        }

        public static void Reduce(this Macro macro, LdSematicParser parser)
        {
            // A function-block macro always takes three stack entries and puts back two
            // placeholders plus itself, so the stack size is unchanged, e.g. 5 entries become 2,
            // then 4, then 5.
            if (macro.Type == MacroType.fb)
            {
                for (int i = 0; i < 3; ++i)
                {
                    parser.StackPop();
                }
                for (int i = 0; i < 2; ++i)
                {
                    parser.StackPush(new EmptyObject());
                }
                
            }
            else if (macro.Type == MacroType.normal || macro.Type == MacroType.mps)
            {
                // One entry per cell of the macro's grid: 2 columns by 3 rows pops 6 entries, then
                // pushes 2 placeholders and the macro, so 6 entries become 3; too few entries
                // makes StackPop throw.
                int popCount = macro.ColumnCount * macro.RowCount;
                for (int i = 0; i < popCount; ++i)
                {
                    parser.StackPop();
                }
                int rowCount = macro.RowCount - 1;
                // Pushes RowCount - 1 placeholders; a RowCount of 1 or less pushes none.
                while (rowCount-- > 0) 
                {
                    parser.StackPush(new EmptyObject());
                }
            }
            else
            {
                // For any other macro type nothing has been popped yet when this throws.
                throw new NotImplementedException();
            }
            // Pushed last so the macro sits on top, at GetStackElementAt(0), for whatever is
            // shifted next.
            parser.StackPush(macro);
        }

        public static void Reduce(this RightPowerRail rightPowerRail, LdSematicParser parser)
        {
            // Ends the network: the rail itself is not pushed and the next network starts on an
            // empty stack.
            parser.StackClear();
        }
    }
}
