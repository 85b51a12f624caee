/*
 * Lists time zones as enum members, each carrying a Description that holds the display text: the
 * UTC offset in brackets followed by place names. The members run from GMT-12:00 up to GMT+13:00
 * in rising offset order. Zones that share a whole-hour part are told apart by a numeric suffix
 * that counts up in declaration order. No member has an explicit value, so each member's number is
 * its position, from 0 for GMTMinus12 to 73 for GMTPlus13.
 */
using System.ComponentModel;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    /// <summary>
    /// Inserting, removing or reordering a member shifts the number of every member after it, so
    /// any place that keeps these values as integers would then read a different zone. Adding new
    /// zones only at the end keeps the existing numbers.
    /// </summary>
    internal enum QuamevikTimeZone
    {
        /// <summary>
        /// As the first member, GMTMinus12 has the value 0, which is also the enum's default value.
        /// </summary>
        [Description("(GMT-12:00) Eniwetok, Kwajalein")]
        GMTMinus12,
        [Description("(GMT-11:00) Midway Island, Samoa")]
        GMTMinus11,
        [Description("(GMT-10:00) Hawaii")]
        GMTMinus10,
        [Description("(GMT-09:00) Alaska")]
        GMTMinus9,
        [Description("(GMT-08:00) Pacific Time (US & Canada); Tijuana")]
        GMTMinus8,
        /// <summary>
        /// Arizona and Mountain Time share -07:00, so they become GMTMinus7_1 (value 5) and
        /// GMTMinus7_2 (value 6), numbered in the order listed.
        /// </summary>
        [Description("(GMT-07:00) Arizona")]
        GMTMinus7_1,
        [Description("(GMT-07:00) Mountain Time (US & Canada)")]
        GMTMinus7_2,
        [Description("(GMT-06:00) Central America")]
        GMTMinus6_1,
        [Description("(GMT-06:00) Central Time (US & Canada)")]
        GMTMinus6_2,
        [Description("(GMT-06:00) Mexico City")]
        GMTMinus6_3,
        [Description("(GMT-06:00) Saskatchewan")]
        GMTMinus6_4,
        [Description("(GMT-05:00) Bogota, Lima, Quito")]
        GMTMinus5_1,
        [Description("(GMT-05:00) Eastern Time (US & Canada)")]
        GMTMinus5_2,
        [Description("(GMT-05:00) Indiana (East)")]
        GMTMinus5_3,
        [Description("(GMT-04:00) Atlantic Time (Canada)")]
        GMTMinus4_1,
        [Description("(GMT-04:00) Caracas, La Paz")]
        GMTMinus4_2,
        [Description("(GMT-04:00) Santiago")]
        GMTMinus4_3,
        /// <summary>
        /// The number in a member name is only the whole-hour part of the offset. Here the name
        /// says 3, but the Description gives -03:30, so the exact offset has to be read from the
        /// Description.
        /// </summary>
        [Description("(GMT-03:30) Newfoundland")]
        GMTMinus3_1,
        [Description("(GMT-03:00) Brasilia")]
        GMTMinus3_2,
        [Description("(GMT-03:00) Buenos Aires, Georgetown")]
        GMTMinus3_3,
        [Description("(GMT-03:00) Greenland")]
        GMTMinus3_4,
        [Description("(GMT-02:00) Mid-Atlantic")]
        GMTMinus2,
        [Description("(GMT-01:00) Azores")]
        GMTMinus1_1,
        [Description("(GMT-01:00) Cape Verde Is.")]
        GMTMinus1_2,
        /// <summary>
        /// These two Descriptions read just "(GMT)" with no hours digits, unlike every other
        /// member, so any code that takes the offset from this text has to handle that form.
        /// </summary>
        [Description("(GMT) Casablanca, Monrovia")]
        GMTZero_1,
        [Description("(GMT) Greenwich Mean Time: Dublin, Edinburgh, Lisbon, London")]
        GMTZero_2,
        [Description("(GMT+01:00) Amsterdam, Berlin, Bern, Rome, Stockholm, Vienna")]
        GMTPlus1_1,
        [Description("(GMT+01:00) Belgrade, Bratislava, Budapest, Ljubljana, Prague")]
        GMTPlus1_2,
        [Description("(GMT+01:00) Brussels, Copenhagen, Madrid, Paris")]
        GMTPlus1_3,
        [Description("(GMT+01:00) Sarajevo, Skopje, Sofija, Vilnius, Warsaw, Zagreb")]
        GMTPlus1_4,
        [Description("(GMT+01:00) West Central Africa")]
        GMTPlus1_5,
        [Description("(GMT+02:00) Athens, Istanbul, Minsk")]
        GMTPlus2_1,
        [Description("(GMT+02:00) Bucharest")]
        GMTPlus2_2,
        [Description("(GMT+02:00) Cairo")]
        GMTPlus2_3,
        [Description("(GMT+02:00) Harare, Pretoria")]
        GMTPlus2_4,
        [Description("(GMT+02:00) Helsinki, Riga, Tallinn")]
        GMTPlus2_5,
        [Description("(GMT+02:00) Jerusalem")]
        GMTPlus2_6,
        [Description("(GMT+03:00) Baghdad")]
        GMTPlus3_1,
        [Description("(GMT+03:00) Kuwait, Riyadh")]
        GMTPlus3_2,
        [Description("(GMT+03:00) Moscow, St. Petersburg, Volgograd")]
        GMTPlus3_3,
        [Description("(GMT+03:00) Nairobi")]
        GMTPlus3_4,
        /// <summary>
        /// Tehran at +03:30 gets the suffix _5 because it is listed after the four +03:00 zones;
        /// suffixes follow list order, not the minutes of the offset.
        /// </summary>
        [Description("(GMT+03:30) Tehran")]
        GMTPlus3_5,
        [Description("(GMT+04:00) Abu Dhabi, Muscat")]
        GMTPlus4_1,
        [Description("(GMT+04:00) Baku, Tbilisi, Yerevan")]
        GMTPlus4_2,
        [Description("(GMT+04:30) Kabul")]
        GMTPlus4_3,
        [Description("(GMT+05:00) Ekaterinburg")]
        GMTPlus5_1,
        [Description("(GMT+05:00) Islamabad, Karachi, Tashkent")]
        GMTPlus5_2,
        [Description("(GMT+05:30) Calcutta, Chennai, Mumbai, New Delhi")]
        GMTPlus5_3,
        /// <summary>
        /// Kathmandu is +05:45, yet it is still named under hour 5 as the fourth zone there.
        /// </summary>
        [Description("(GMT+05:45) Kathmandu")]
        GMTPlus5_4,
        [Description("(GMT+06:00) Almaty, Novosibirsk")]
        GMTPlus6_1,
        [Description("(GMT+06:00) Astana, Dhaka")]
        GMTPlus6_2,
        [Description("(GMT+06:00) Sri Jayawardenepura")]
        GMTPlus6_3,
        [Description("(GMT+06:30) Rangoon")]
        GMTPlus6_4,
        [Description("(GMT+07:00) Bangkok, Hanoi, Jakarta")]
        GMTPlus7_1,
        [Description("(GMT+07:00) Krasnoyarsk")]
        GMTPlus7_2,
        [Description("(GMT+08:00) Beijing, Chongqing, Hong Kong, Urumqi")]
        GMTPlus8_1,
        [Description("(GMT+08:00) Irkutsk, Ulaan Bataar")]
        GMTPlus8_2,
        [Description("(GMT+08:00) Kuala Lumpur, Singapore")]
        GMTPlus8_3,
        [Description("(GMT+08:00) Perth")]
        GMTPlus8_4,
        [Description("(GMT+08:00) Taipei")]
        GMTPlus8_5,
        [Description("(GMT+09:00) Osaka, Sapporo, Tokyo")]
        GMTPlus9_1,
        [Description("(GMT+09:00) Seoul")]
        GMTPlus9_2,
        [Description("(GMT+09:00) Yakutsk")]
        GMTPlus9_3,
        [Description("(GMT+09:30) Adelaide")]
        GMTPlus9_4,
        [Description("(GMT+09:30) Darwin")]
        GMTPlus9_5,
        [Description("(GMT+10:00) Brisbane")]
        GMTPlus10_1,
        [Description("(GMT+10:00) Canberra, Melbourne, Sydney")]
        GMTPlus10_2,
        [Description("(GMT+10:00) Guam, Port Moresby")]
        GMTPlus10_3,
        [Description("(GMT+10:00) Hobart")]
        GMTPlus10_4,
        [Description("(GMT+10:00) Vladivostok")]
        GMTPlus10_5,
        [Description("(GMT+11:00) Magadan, Solomon Is., New Caledonia")]
        GMTPlus11_1,
        [Description("(GMT+12:00) Auckland, Wellington")]
        GMTPlus12_1,
        [Description("(GMT+12:00) Fiji, Kamchatka, Marshall Is.")]        
        GMTPlus12_2,
        /// <summary>
        /// GMTPlus13 is the last member, with value 73, the highest of the 74.
        /// </summary>
        [Description("(GMT+13:00) Nuku'alofa")]
        GMTPlus13,
    }
}
