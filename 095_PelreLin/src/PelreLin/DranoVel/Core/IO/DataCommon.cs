/*
 * Holds parsed INI-style file contents for the parser's cache: section names map to Section
 * objects whose keys map to lists of value strings, and Count serves as the file's usage score
 * when the cache evicts.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Core.IO
{
    class IniFileData
    {
        uint count = 0;

        public uint Count
        {
            get 
            { 
                return count;
            }
            // Once the stored count has reached uint.MaxValue, a set puts it back to 0 and ignores
            // the assigned value.
            set 
            { 
                //オーバーフローしたら，0に戻す．基本Rotate運用だから．もう無いけど．
                if(count >= uint.MaxValue)
                {
                    count = 0;
                    return;
                }
                count += value;
            }
        }

        public Dictionary<string, Section> SectionList = new Dictionary<string, Section>();
    }

    class Section
    {
        public Dictionary<string, List<string>> KeyValue = new Dictionary<string, List<string>>();
    }
}
