/*
 * Builds MultiKeyGesture objects and, in the overloads that take a command, records them in the
 * shared static KeyboardShortcuts map, keyed by command. It also tests gestures for conflicts.
 * IsHaveKeyGesture compares two gestures by their exact runtime types. Two MultiHotKeys are
 * compared as sets, a single-step MultiHotKey is compared with a plain gesture through its first
 * gesture, and everything else is compared by Key and Modifiers. The command-list helpers unfold
 * each MultiKeyGesture into its KeyGestures and test each one against the wanted gesture.
 */
namespace PelreLin.DranoVel.UIFramework.Helpers
{
    using PelreLin.DranoVel.UIFramework.Commands;

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;

    public static class KeyGestureHelper
    {
        /// <summary>
        /// Created lazily and never cleared, so registrations last for the whole process. No
        /// locking is used.
        /// </summary>
        private static Dictionary<ICommandModel, KeyGesture> keyboardShortcuts;

        public static Dictionary<ICommandModel, KeyGesture> KeyboardShortcuts
        {
            get
            {
                if (keyboardShortcuts == null)
                {
                    keyboardShortcuts = new Dictionary<ICommandModel, KeyGesture>();
                }

                return keyboardShortcuts;
            }
        }

        public static KeyGesture GetKeyGesure(Key key)
        {
            // WPF's KeyGesture rejects many keys, such as letters, when no modifier is given, so
            // this overload fits keys like function keys.
            return GetKeyGesure(key, ModifierKeys.None);
        }

        public static KeyGesture GetKeyGesure(Key key, ModifierKeys modifiers, string displayString = "")
        {
            KeyGesture keyGestureByKey = new KeyGesture(key, modifiers, displayString);

            // A non-empty displayString is returned unchanged. Otherwise the text is built in the
            // invariant culture, e.g. Key.S with Control gives "Ctrl+S".
            string displayStr = keyGestureByKey.GetDisplayStringForCulture(CultureInfo.InvariantCulture);

            // Wraps the single gesture as one MultiHotKey inside one MultiKeyGesture, so every
            // overload returns the same shape.
            MultiHotKey multiKey = new MultiHotKey(new KeyGesture[] { keyGestureByKey });

            MultiKeyGesture multiKeyGes = new MultiKeyGesture(new MultiHotKey[] { multiKey }, displayStr);

            return multiKeyGes;
        }

        public static KeyGesture GetKeyGesure(ICommandModel command, Key key, string displayString = "")
        {
            return GetKeyGesure(command, key, ModifierKeys.None, displayString);
        }

        public static KeyGesture GetKeyGesure(ICommandModel command, Key key, ModifierKeys modifiers, string displayString = "")
        {
            KeyGesture keyGestureByKey = new KeyGesture(key, modifiers, displayString);

            string displayStr = keyGestureByKey.GetDisplayStringForCulture(CultureInfo.InvariantCulture);

            MultiHotKey multiKey = new MultiHotKey(new KeyGesture[] { keyGestureByKey });

            MultiKeyGesture multiKeyGes = new MultiKeyGesture(new MultiHotKey[] { multiKey }, displayStr);

            // Dictionary.Add throws ArgumentException if this command already has a gesture
            // registered.
            KeyboardShortcuts.Add(command, multiKeyGes);

            return multiKeyGes;
        }

        public static KeyGesture GetKeyGesure(ICommandModel command, MultiHotKey hotkeys)
        {
            MultiKeyGesture multiKeyGes = new MultiKeyGesture(new MultiHotKey[] { hotkeys }, 0);

            KeyboardShortcuts.Add(command, multiKeyGes);

            return multiKeyGes;
        }

        public static KeyGesture GetKeyGesure(ICommandModel command, IEnumerable<MultiHotKey> hotkeys)
        {
            MultiKeyGesture multiKeyGes = new MultiKeyGesture(hotkeys, 0);

            KeyboardShortcuts.Add(command, multiKeyGes);

            return multiKeyGes;
        }

        public static KeyGesture GetKeyGesure(ICommandModel command, IEnumerable<MultiHotKey> hotkeys, int selectidx)
        {
            MultiKeyGesture multiKeyGes = new MultiKeyGesture(hotkeys, selectidx);

            KeyboardShortcuts.Add(command, multiKeyGes);

            return multiKeyGes;
        }

        /// <summary>
        /// Returns true at the first command with a matching gesture. Commands without a gesture
        /// are skipped.
        /// </summary>
        public static bool IsHaveKeyGesture(IEnumerable<CommandViewModel> commands, KeyGesture keygesture)
        {
            bool isHave = false;

            foreach (CommandViewModel cmd in commands)
            {
                if (cmd.KeyGesture != null)
                {
                    if (cmd.KeyGesture is MultiKeyGesture)
                    {
                        foreach (KeyGesture kg in (cmd.KeyGesture as MultiKeyGesture).KeyGestures)
                        {
                            if (IsHaveKeyGesture(kg, keygesture))
                            {
                                return isHave = true;
                            }
                        }
                    }
                    else
                    {
                        if (IsHaveKeyGesture(cmd.KeyGesture, keygesture))
                        {
                            return isHave = true;
                        }
                    }
                }
            }

            return isHave;
        }

        public static bool IsHaveKeyGesture(this KeyGesture targegt, KeyGesture source)
        {
            bool isHave = false;

            // Uses exact type checks rather than "is". Subclasses, including MultiKeyGesture,
            // match none of these flags and fall through to the final Key and Modifiers
            // comparison.
            bool IsTragetTypeMutilKey = targegt.GetType() == typeof(MultiHotKey);
            bool IsSourceTypeMutilKey = source.GetType() == typeof(MultiHotKey);

            bool IsTragetTypeNormal = targegt.GetType() == typeof(KeyGesture);
            bool IsSourceTypeNormal = source.GetType() == typeof(KeyGesture);

            if (IsTragetTypeMutilKey & IsSourceTypeMutilKey)
            {
                MultiHotKey tragetMulti = targegt as MultiHotKey;
                MultiHotKey sourceMulti = source as MultiHotKey;
                if (IsHaveKeyGesture(tragetMulti.KeyGestures, sourceMulti.KeyGestures))
                {
                    isHave = true;
                }
            }
            else if (IsTragetTypeMutilKey & IsSourceTypeNormal)
            {
                MultiHotKey tragetMulti = targegt as MultiHotKey;
                // A MultiHotKey with more than one gesture, i.e. a multi-step sequence, never
                // equals a single plain gesture.
                if (tragetMulti.KeyGestures.Count <= 1)
                {
                    isHave = IsHaveKeyGesture(tragetMulti.KeyGestures[0], source);
                }
            }
            else if (IsTragetTypeNormal & IsSourceTypeMutilKey)
            {
                MultiHotKey sourceMulti = source as MultiHotKey;
                if (sourceMulti.KeyGestures.Count <= 1)
                {
                    isHave = IsHaveKeyGesture(targegt, sourceMulti.KeyGestures[0]);
                }
            }
            else if ((targegt.Key == source.Key) && (targegt.Modifiers == source.Modifiers))
            {
                isHave = true;
            }

            return isHave;
        }

        /// <summary>
        /// 判斷Key組合是否非排列組合一致
        /// </summary>
        public static bool IsHaveKeyGesture(IEnumerable<KeyGesture> targegt, IEnumerable<KeyGesture> source)
        {
            bool isHave = false;

            if (targegt.Count() == source.Count())
            {
                var sequenceKeys1 = targegt.Select(x => x.Key);
                var sequenceKeys2 = source.Select(x => x.Key);

                var sequenceModifiers1 = targegt.Select(x => x.Modifiers);
                var sequenceModifiers2 = source.Select(x => x.Modifiers);

                // Except yields distinct elements, so repeated keys count only once, e.g. [A, A,
                // B] versus [A, B, B] passes.
                var notMatchingIn1NotIn2Keys = sequenceKeys1.Except(sequenceKeys2);
                var notMatchingIn2NotIn1Keys = sequenceKeys2.Except(sequenceKeys1);
                var notMatchingIn1NotIn2ModifierKey = sequenceModifiers1.Except(sequenceModifiers2);
                var notMatchingIn2NotIn1ModifierKey = sequenceModifiers2.Except(sequenceModifiers1);

                if (!notMatchingIn1NotIn2Keys.Any()
                    && !notMatchingIn2NotIn1Keys.Any()
                    && !notMatchingIn1NotIn2ModifierKey.Any()
                    && !notMatchingIn2NotIn1ModifierKey.Any())
                {
                    isHave = true;
                }
            }

            return isHave;
        }

        /// <summary>
        /// Unlike IsHaveKeyGesture, scans every command. A command whose MultiKeyGesture holds
        /// several matching gestures is added once per match.
        /// </summary>
        public static IEnumerable<CommandViewModel> GetSameKeyGestureCommand(IEnumerable<CommandViewModel> commands, KeyGesture keygesture)
        {
            List<CommandViewModel> sames = new List<CommandViewModel>();

            foreach (CommandViewModel cmd in commands)
            {
                if (cmd.KeyGesture != null)
                {
                    if (cmd.KeyGesture is MultiKeyGesture)
                    {
                        foreach (KeyGesture kg in (cmd.KeyGesture as MultiKeyGesture).KeyGestures)
                        {
                            if (IsHaveKeyGesture(kg, keygesture))
                            {
                                sames.Add(cmd);
                            }
                        }
                    }
                    else
                    {
                        if (IsHaveKeyGesture(cmd.KeyGesture, keygesture))
                        {
                            sames.Add(cmd);
                        }
                    }
                }
            }

            return sames;
        }
    }
}
