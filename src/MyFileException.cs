/*
 * An exception whose message joins a constant prefix with either the caller's text or a localized
 * text chosen by a PSTException code, using " - " as the separator.
 */
using System;

namespace SOLVEZA
{
    public class MyFileException : Exception
    {
        //异常例外 
        const string _smessage = "";

        public MyFileException()
            :
            base(_smessage)
        {
        }

        public MyFileException(string _message)
            :
            base(String.Format("{0} - {1}", _smessage, _message))
        {
        }

        /// <summary>
        /// Turns a PSTException code into its localized message through GetErrorMsg before the base
        /// constructor runs.
        /// </summary>
        public MyFileException(PSTException _exception)
            :
            base(String.Format("{0} - {1}", _smessage, GetErrorMsg(_exception)))
        {
        }

        /// <summary>
        /// Maps each code to a resource key. UNKNOW and any code not listed here share the same
        /// "UnKnow" key.
        /// </summary>
        private static string GetErrorMsg(PSTException _exception)
        {
            switch (_exception)
            {
                case PSTException.UNKNOW:
                    return CLanguageHelper.FromResourceDictionary("MessageBox.FileException.UnKnow");
                case PSTException.OPENFILE_FAIL:
                    return CLanguageHelper.FromResourceDictionary("MessageBox.FileException.OpenFileFailed");
                case PSTException.SAVEFILE_FAIL:
                    return CLanguageHelper.FromResourceDictionary("MessageBox.FileException.SaveFileFailed");
                default:
                    return CLanguageHelper.FromResourceDictionary("MessageBox.FileException.UnKnow");
            }
        }

        void PrintErrorMsg()
        {
            if (!String.IsNullOrEmpty(_smessage))
                myMessageBox.Show(_smessage);
        }
    }
}
