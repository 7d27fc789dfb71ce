/*
 * Rejects input text that holds no match for the pattern in RegexText and returns a fixed message;
 * an unset or empty pattern accepts everything.
 */
using System;
using System.Windows.Controls;
using System.Text.RegularExpressions; //for Regex
using System.Globalization;

namespace Talrelor.UI
{
    /// <summary>
    /// A validation rule with ability for regular expression checking.
    /// </summary>
    public class RegexRule : ValidationRule
    {
        private string _regexText;
        public string RegexText
        {
            get { return _regexText; }
            set { _regexText = value; }
        }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result = ValidationResult.ValidResult;

            if(!String.IsNullOrEmpty(RegexText))
            {
                // A value that is not a string, including null, is tested as empty text.
                string inputText = (value as string) ?? string.Empty;
                // Regex.IsMatch finds a match anywhere in the text, so the whole input is held to
                // the pattern only when the pattern is anchored.
                if (!Regex.IsMatch(inputText, RegexText))
                {
                    result = new ValidationResult(false, ValidatorStrings.VAL_INVALID_REGEX);
                }
            }
            return result;
            
        }
    }
}
