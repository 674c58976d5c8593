/*
 * Validates the re-index entry. The text must parse as an integer that is either 1, or between 2
 * and 32 and accepted by ShareElement.IsPower2. Anything else, including non-numeric text, fails
 * with the localized "DlgRefineIndex.Prompt" message.
 */
using System;
using System.Windows.Controls;
using System.Globalization;

namespace SOLVEZA
{
    public class ReIndexValidationRule : System.Windows.Controls.ValidationRule
    {
        /// <summary>
        /// 参数验证规则
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="cultureInfo">区域信息</param>
        /// <returns>验证结果</returns>
        public override System.Windows.Controls.ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int result;
            // The value is turned into text with ToString, so a null value throws before parsing.
            bool isParsed = int.TryParse(value.ToString(), out result);
            if (isParsed)
            {
                if (result == 1 || (result >= 2 && result <= 32 && ShareElement.IsPower2(result)))
                {
                    return ValidationResult.ValidResult;
                }
            }
            String prompt = CLanguageHelper.FromResourceDictionary("DlgRefineIndex.Prompt");
            return new System.Windows.Controls.ValidationResult(false, prompt);
        }
    } // end ReIndexValidationRule
}
