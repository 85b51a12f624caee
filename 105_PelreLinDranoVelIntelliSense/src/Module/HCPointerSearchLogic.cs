/*
 * Limits completion to BYTE and DINT elementary types by forwarding to a wrapped graphic-language
 * search logic. Whatever targetTypes the caller passes are replaced with these two, and with no
 * wrapped logic it returns false without touching matchedItems.
 */
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System.Collections.Generic;

namespace PelreLin.DranoVel.IntelliSense.Module
{
    public class HCPointerSearchLogic : SearchLogicBase
    {
        private IspGraphicLanguageSearchLogic baseSearchLogic = null;
        public HCPointerSearchLogic(IspGraphicLanguageSearchLogic baseSearchLogic)
        {
            this.baseSearchLogic = baseSearchLogic;
        }

        public override bool TryGetMatchedItems(string prefix, IEnumerable<BaseType> targetTypes, ref List<ICompletionData> matchedItems)
        {
            if (baseSearchLogic != null)
            {
                // New type objects are built on every call.
                var baseType1 = new ElementaryType(ElementaryDataType.BYTE);

                var baseType2 = new ElementaryType(ElementaryDataType.DINT);

                List<BaseType> baseTypes = new List<BaseType>()
                {
                    baseType1,
                    baseType2
                };

                return baseSearchLogic.TryGetMatchedItems(prefix, baseTypes, ref matchedItems);
            }

            return false;
        }
    }
}
