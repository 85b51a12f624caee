/*
 * Holds two KeyGesture subclasses and a parser for shortcut text. MultiHotKey matches a sequence
 * of gestures pressed in order, keeping progress for each target element. A static list is shared
 * by all instances, so completing any sequence clears every other one. MultiKeyGesture matches
 * when any one of several alternative gestures does. HotKeyConvert turns text of the form
 * "gesture&gesture,display" into a MultiHotKey.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// Matches a sequence: with keys Ctrl+K then Ctrl+C, the first press only advances progress,
    /// and the second completes the match if it comes within 1.5 seconds.
    /// </summary>
    public class MultiHotKey : KeyGesture
    {

        /// <summary>
        /// Every instance adds itself here in its constructor; ResetAllGestures walks this list to
        /// restart all sequences once one completes.
        /// </summary>
        private static List<MultiHotKey> s_allGestures = new List<MultiHotKey>();



        private ObservableCollection<KeyGesture> keyGestures;
        public ObservableCollection<KeyGesture> KeyGestures
        {
            get { return keyGestures; }
        }
        /// <summary>
        /// The longest allowed gap between consecutive presses of one sequence.
        /// </summary>
        static readonly TimeSpan _maximumDelayBetweenKeyPresses = TimeSpan.FromSeconds(1.5);

        /// <summary>
        /// Maps the hash code of a target element to how many gestures of the sequence that element
        /// has matched so far.
        /// </summary>
        private Dictionary<int, int> TargetSource;

        private int m_checkIdx;

        private int quantity = 2;


        public int Quantity
        {
            get { return quantity; }
            set { quantity = value; }
        }

        public MultiHotKey(IEnumerable<KeyGesture> keys) : this(keys, CreateDisplayStringFromKeyGestures(keys)) { }


        public MultiHotKey(IEnumerable<KeyGesture> keys, string displaystring) :
            base(Key.None, ModifierKeys.None, displaystring)
        {
            keyGestures = new ObservableCollection<KeyGesture>(keys);
            TargetSource = new Dictionary<int, int>();
            s_allGestures.Add(this);
        }

        private DateTime _lastKeyPress;

        public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
        {
            KeyEventArgs keyEventArgs = inputEventArgs as KeyEventArgs;

            // Progress is looked up per target, so presses on different elements do not advance
            // each other's sequence.
            if (TargetSource.ContainsKey(targetElement.GetHashCode()))
            {
                m_checkIdx = TargetSource[targetElement.GetHashCode()];
            }
            else
            {
                m_checkIdx = 0;
            }

            if (keyEventArgs == null)
                return false;

            if (keyEventArgs.IsRepeat == true)
                return false;


            // The timeout applies only mid-sequence; a late key is discarded rather than tried as
            // a new first key.
            if (m_checkIdx != 0 && (DateTime.Now - _lastKeyPress) > _maximumDelayBetweenKeyPresses)
            {
                Clear();
                return false;
            }

            // A matching key raises progress by one and stores it for this target; any other key
            // restarts from zero through Clear.
            if (keyGestures[m_checkIdx].Matches(targetElement, inputEventArgs))
            {
                if (!TargetSource.ContainsKey(targetElement.GetHashCode()))
                {
                    m_checkIdx++;
                    TargetSource.Add(targetElement.GetHashCode(), m_checkIdx);
                }
                else
                {
                    m_checkIdx++;
                    TargetSource[targetElement.GetHashCode()] = m_checkIdx;
                }
            }
            else
            {
                Clear();
                return false;
            }

            // If the sequence is still incomplete, record the time for the timeout check and let
            // the key pass unhandled.
            if (m_checkIdx != keyGestures.Count)
            {
                _lastKeyPress = DateTime.Now;
                return false;
            }

            Clear();

            inputEventArgs.Handled = true;

            // Restarts every MultiHotKey so that partial progress in other sequences cannot
            // complete on later keys.
            ResetAllGestures();

            return true;
        }

        /// <summary>
        /// 清空当前已有数据
        /// </summary>
        public void Clear()
        {
            m_checkIdx = 0;
            TargetSource.Clear();
        }

        private static string CreateDisplayStringFromKeyGestures(IEnumerable<KeyGesture> keys)
        {
            StringBuilder result = new StringBuilder();
            foreach (var keyGesture in keys)
            {
                var keyDisplayName = keyGesture.GetDisplayStringForCulture(CultureInfo.InvariantCulture);
                result.AppendFormat("{0}& ", keyDisplayName);
            }

            // Trims the trailing "& ": keys Ctrl+K and Ctrl+C build "Ctrl+K& Ctrl+C& " and return
            // "Ctrl+K& Ctrl+C". With no keys, Length is 0 and Remove throws, so at least one
            // gesture is required.
            result.Remove(result.Length - 2, 2);
            return result.ToString();
        }


        private static void ResetAllGestures()
        {
            foreach (var gesture in s_allGestures)
            {
                gesture.Clear();
            }
        }
    }




    public class HotKeyConvert
    {
        public static MultiHotKey ConvertFromInvariantString(string str)
        {
            // The text after the comma becomes the display string only when there is exactly one
            // comma; otherwise the display is generated. For example, "Ctrl+K&Ctrl+C,Compare"
            // gives two gestures shown as "Compare".
            var keyList = str.Split(',');
            string str_display = string.Empty;
            if (keyList.Count() == 2)
            {
                str_display = keyList[1];
            }
            var keys = keyList[0].Split('&');

            KeyGestureConverter converter = new KeyGestureConverter();
            List<KeyGesture> getures = new List<KeyGesture>();
            foreach (var item in keys)
            {
                KeyGesture keyGesture = converter.ConvertFromInvariantString(item) as System.Windows.Input.KeyGesture;
                getures.Add(keyGesture);
            }

            if (string.IsNullOrEmpty(str_display))
            {
                return new MultiHotKey(getures);
            }
            else
            {
                return new MultiHotKey(getures, str_display);
            }
        }
    }

    /// <summary>
    /// Matches alternatives rather than a sequence: the first listed gesture that matches wins, and
    /// the event is marked handled.
    /// </summary>
    public class MultiKeyGesture : KeyGesture
    {


        private ObservableCollection<KeyGesture> keyGestures;
        public ObservableCollection<KeyGesture> KeyGestures
        {
            get { return keyGestures; }
        }

        private int m_checkIdx;

        public MultiKeyGesture(IEnumerable<KeyGesture> keys, string displayString) :
          base(Key.None, ModifierKeys.None, displayString)
        {
            keyGestures = new ObservableCollection<KeyGesture>(keys);
        }

        /// <summary>
        /// The display text is the gesture at selectName, falling back to the first when the index
        /// is at or past the end; with three gestures, selectName 5 shows gesture 0.
        /// </summary>
        public MultiKeyGesture(IEnumerable<KeyGesture> keys, int selectName = 0) :
          base(Key.None, ModifierKeys.None, CreateDisplayStringFromKeyGestures(keys, selectName))
        {
            keyGestures = new ObservableCollection<KeyGesture>(keys);
        }


        public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
        {
            var keyEventArgs = inputEventArgs as KeyEventArgs;

            if (keyEventArgs == null)
                return false;

            if (keyEventArgs.IsRepeat == true)
                return false;

            foreach (var gesture in keyGestures)
            {
                if (gesture.Matches(targetElement, inputEventArgs))
                {
                    inputEventArgs.Handled = true;
                    return true;
                }
            }
            return false;
        }


        private static string CreateDisplayStringFromKeyGestures(IEnumerable<KeyGesture> keys, int select)
        {

            if (keys != null)
            {
                var list = new List<KeyGesture>(keys);

                if (select >= list.Count)
                {
                    select = 0;
                }
                return list[select].GetDisplayStringForCulture(CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="keyGesture"></param>
        public void RemoveKeyGesture(KeyGesture keyGesture)
        {
            // Where is lazy, so the matches are copied to a list before removal; removing while
            // the query is enumerated would change the collection underneath it.
            var items = KeyGestures.Where(item => Helpers.KeyGestureHelper.IsHaveKeyGesture(item, keyGesture));

            if (items != null || items.Count() > 0)
            {
                var l = new List<KeyGesture>(items);
                foreach (var item in l)
                {
                    KeyGestures.Remove(item);
                }
            }
        }

        public IEnumerable<string> GetSaveKeyGestures()
        {
            List<string> result = new List<string>();
            if (KeyGestures.Any())
            {
                foreach (var keyGesture in KeyGestures)
                {
                    // Writes each gesture as "text,text", with its invariant display text on both
                    // sides, which is the comma form HotKeyConvert splits. For example, Ctrl+F
                    // gives "Ctrl+F,Ctrl+F".
                    result.Add(string.Format("{0},{1}", keyGesture.GetDisplayStringForCulture(CultureInfo.InvariantCulture), keyGesture.GetDisplayStringForCulture(CultureInfo.InvariantCulture)));
                }
            }
            return result;
        }
    }
}
