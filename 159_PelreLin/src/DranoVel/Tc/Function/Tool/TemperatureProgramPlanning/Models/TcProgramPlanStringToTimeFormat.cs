/*
 * Converts between "hh:mm" time text and a signed decimal count of minutes, and pads partial user
 * input into that text form. GetUnifiedDateTimeString normalizes input,
 * DateTimeStringToDecimalConverter turns the text into minutes, and
 * DecimalToDateTimeStringConverter turns minutes back into text capped at 24:00. NegativeNumber is
 * a sentinel that stands for the text "-" in both directions.
 */
using System;
using System.Linq;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models
{
    class TcProgramPlanStringToTimeFormat
    {
        /// <summary>
        /// TcProgramPlanData stores this sentinel when a time parameter's text is "-".
        /// </summary>
        public const decimal NegativeNumber = 9999999999999999;

        /// <summary>
        /// 格式化時間輸入
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetUnifiedDateTimeString(object value)
        {
            // Non-string input, null and the empty string all fall through to "00:00".
            if (value is string)
            {
                var tempValue = value.ToString();
                bool isNegative = false;
                string formatedValue = string.Empty;

                if (!string.IsNullOrEmpty(tempValue))
                {
                    if (tempValue.Contains("-"))
                    {
                        // Every minus sign is removed wherever it appears, and any number of them
                        // counts as a single negative flag.
                        tempValue = tempValue.Replace("-", "");
                        isNegative = true;
                    }
                    if (tempValue.Contains(":"))
                    {
                        //切割長度
                        if (tempValue.Length == 5)
                        {
                            //輸入09:20 / 轉成09:20
                            formatedValue = string.Format("{0}", tempValue);
                        }
                        else if (tempValue.Length == 4)
                        {
                            // A colon at index 1 means a one-digit hour. Otherwise the hour has
                            // two digits and the single minute digit gets a trailing 0, so "09:2"
                            // reads as 20 minutes.
                            if (tempValue.IndexOf(':') == 1)
                            {
                                //輸入4:20 / 轉成04:20
                                string[] buffer = tempValue.Split(':');
                                int h = 0;
                                int min = 0;
                                int.TryParse(buffer[0], out h);
                                int.TryParse(buffer[1], out min);
                                formatedValue = string.Format("{0:00}:{1:00}", h, min);
                            }
                            else
                            {
                                //輸入09:2 / 轉成09:20
                                formatedValue = string.Format("{0}0", tempValue);
                            }
                        }
                        else if (tempValue.Length == 3)
                        {
                            if (tempValue.IndexOf(':') == 0)
                            {
                                //輸入:20 / 轉成00:20
                                formatedValue = string.Format("00{0}", tempValue);
                            }
                            else if (tempValue.IndexOf(':') == 2)
                            {
                                //輸入20: / 轉成20:00
                                formatedValue = string.Format("{0}00", tempValue);
                            }
                            else if (tempValue.IndexOf(':') == 1)
                            {
                                //輸入9:2 / 轉成09:20
                                formatedValue = string.Format("0{0}0", tempValue);
                            }

                        }
                        else if (tempValue.Length == 2)
                        {
                            if (tempValue.IndexOf(':') == 0)
                            {
                                //輸入:2 / 轉成00:20 
                                formatedValue = string.Format("00{0}0", tempValue);
                            }
                            else
                            {
                                //輸入2: / 轉成02:00 
                                formatedValue = string.Format("0{0}00", tempValue);
                            }
                        }
                        else if(tempValue.Length == 1)
                        {
                            // A lone ":" becomes "00:00".
                            formatedValue = string.Format("00:00");
                        }
                    }
                    else if(tempValue.Length ==0)
                    {
                        // Reached only when the input was nothing but minus signs. For example,
                        // "-" becomes "", and the negative step then turns it into "-", which
                        // DateTimeStringToDecimalConverter maps to the sentinel.
                        formatedValue = string.Empty;
                    }
                    else
                    {
                        // Digits without a colon are read as hours: "12" becomes "12:00".
                        if (tempValue.Length == 1)
                        {
                            //當長度為1，比如輸入2視為20:00
                            formatedValue = string.Format("{0}0:00", tempValue);
                        }
                        else
                            formatedValue = string.Format("{0}:00", tempValue);
                    }

                    if (isNegative==true)
                    {
                        formatedValue = string.Format("-{0}", formatedValue);
                        // For example, "-0" pads to "00:00", is prefixed to "-00:00" and is then
                        // rewritten as "-24:00".
                        if (formatedValue == "-00:00")
                            formatedValue = "-24:00";
                    }
                    return formatedValue;
                }
            }
            return "00:00";
        }
        /// <summary>
        /// 格式化value轉換str
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string DecimalToDateTimeStringConverter(decimal value)
        {
            bool isNegativeNumberinput = false;
            decimal currentValue = value;
            if (currentValue < 0)
            {
                isNegativeNumberinput = true;
                currentValue = currentValue * -1;
            }

            // Checked after the sign is removed, so both the positive and negative sentinel give
            // "-".
            if (currentValue == NegativeNumber)
            {
                return "-";
            }

            //1小時60分鐘，取得小時 currentValue/60
            decimal hour = Math.Floor(currentValue / 60);

            //取得剩餘分鐘
            decimal carrayHour = currentValue % 60;

            if (hour >= 24)
            {
                hour = 24;
                carrayHour = 0;
            }

            if (isNegativeNumberinput)
            {
                return string.Format($"-{hour:00}:{carrayHour:00}");
            }
            return string.Format($"{hour:00}:{carrayHour:00}");
        }
        /// <summary>
        /// 格式化str轉換value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static decimal DateTimeStringToDecimalConverter(string value)
        {
            bool isNegativeNumberinput = false;
            string currentValue = value;
            // Empty text after the minus signs are stripped, such as "-" or "", returns the
            // sentinel.
            if (currentValue.Contains("-"))
            {
                currentValue = currentValue.Replace("-", "");
                isNegativeNumberinput = true;
            }

            if (string.IsNullOrEmpty(currentValue))
            {
                return NegativeNumber;
            }

            string[] splitString = currentValue.Split(':');
            decimal temp = 0;
            decimal hour = 0;
            decimal min = 0;
            int index = 0;
            int count = splitString.Count() - 1;

            // Walks the parts from the end: the last part is minutes, the one before it is hours
            // times 60, and the loop then stops, so earlier parts are ignored. A single part is
            // read as hours. Parts that do not parse count as 0. Examples: "02:30" gives 150, "5"
            // gives 300, and "1:02:30" gives 150.
            for (int i = count; i >= 0; i--)
            {
                decimal.TryParse(splitString[i], out decimal buffer);
                if (index > 0 || splitString.Count() == 1)
                {
                    hour = buffer * 60;
                    break;
                }
                else
                {
                    min = buffer;
                    index++;
                }
            }

            temp = hour + min;

            //[if]時間輸入 -02:00
            if (isNegativeNumberinput)
            {
                // "-02:00" gives -120.
                temp = temp * -1;
            }
            return temp;
        }
    }
}
