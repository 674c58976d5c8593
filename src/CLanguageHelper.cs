/*
 * Stores typed values in an XML tree and reads them back, and looks up text and dictionaries in
 * the WPF application resources. The write side turns each value into one child element whose tag
 * and ID attribute both carry the name and whose inner text holds the value; the bool, int and
 * float overloads only format the value and hand it to the string overload. The read side takes
 * the first element with that tag below the root, and the typed overloads parse its text. The two
 * resource helpers search Application.Current.Resources and return "" or null when the key is
 * absent.
 */
using SOLVEZA.Control.Utility;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace SOLVEZA {
    public class xmlHelper {
        /// <summary>
        /// A null or empty name appends nothing and returns null; otherwise the element is always
        /// appended, so writing the same name twice leaves two elements, of which the readers see
        /// only the first.
        /// </summary>
        static public XmlElement CreateElement(XmlDocument xmlDoc, XmlElement xmlRoot, string strName, string strValue) {
            //过滤
            if (string.IsNullOrEmpty(strName)) {
                return null;
            }

            XmlElement xe = xmlDoc.CreateElement(strName);
            xe.SetAttribute("ID", strName);
            xe.InnerText = strValue;
            xmlRoot.AppendChild(xe);
            return xe;
        }

        static public XmlElement CreateElement(XmlDocument xmlDoc, XmlElement xmlRoot, string strName, bool bValue) {
            // The literal text "True"/"False" is what the bool reader compares against exactly.
            string strValue = bValue == true ? "True" : "False";
            return CreateElement(xmlDoc, xmlRoot, strName, strValue);
        }

        static public XmlElement CreateElement(XmlDocument xmlDoc, XmlElement xmlRoot, string strName, int nValue) {
            string strValue = nValue.ToString();
            return CreateElement(xmlDoc, xmlRoot, strName, strValue);
        }

        static public XmlElement CreateElement(XmlDocument xmlDoc, XmlElement xmlRoot, string strName, float fValue) {
            // Formatted with the current culture, the same culture float.TryParse uses when the
            // value is read back.
            string strValue = fValue.ToString();
            return CreateElement(xmlDoc, xmlRoot, strName, strValue);
        }

        static public bool GetElementValue(XmlElement xmlRoot, string strName, out string strValue) {
            strValue = "";
            // A root with no children returns false and leaves the out value as "".
            if (!xmlRoot.HasChildNodes) {
                return false;
            }
            // GetElementsByTagName searches all descendants in document order, not only direct
            // children, so a deeper element with the same tag can match.
            XmlNodeList nodes = xmlRoot.GetElementsByTagName(strName);
            if (nodes.Count > 0) {
                strValue = (nodes[0] as XmlElement).InnerText;
                return true;
            }
            return false;
        }

        static public bool GetElementValue(XmlElement xmlRoot, string strName, out bool bValue) {
            string strValue = "";
            if (GetElementValue(xmlRoot, strName, out strValue)) {
                // Only the exact text "True" maps to true; any other text, including "true", gives
                // false while the method still reports that the element was found.
                if (strValue == "True") {
                    bValue = true;
                } else {
                    bValue = false;
                }
                return true;
            }
            bValue = false;
            return false;
        }

        static public bool GetElementValue(XmlElement xmlRoot, string strName, out int nValue) {
            string strValue = "";
            if (GetElementValue(xmlRoot, strName, out strValue)) {
                // A missing element and unparsable text both end with 0 and false; for example
                // "12" gives 12, while "12.5" gives 0 and false.
                if (int.TryParse(strValue, out nValue)) {
                    return true;
                }
            }
            nValue = 0;
            return false;
        }

        static public bool GetElementValue(XmlElement xmlRoot, string strName, out float fValue) {
            string strValue = "";
            if (GetElementValue(xmlRoot, strName, out strValue)) {
                if (float.TryParse(strValue, out fValue)) {
                    return true;
                }
            }
            fValue = 0;
            return false;
        }
    }

    public class CLanguageHelper {
        /// <summary>
        /// 获取多语言资源字符串
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static string FromResourceDictionary(string strKey) {
            try {
                // FindResource throws when the key is not found, and the catch below turns that
                // into "".
                object result = Application.Current.FindResource(strKey);
                if (result != null) {
                    return result.ToString();
                } else {
                    return "";
                }
            } catch (Exception) {
                return "";
            }
        }

        /// <summary>
        /// 获取语言资源字典
        /// </summary>
        /// <returns></returns>
        public static ResourceDictionary GetLanguageResourceDict() {
            // Returns the first merged dictionary holding the key "Language.Descripiton", or null
            // when none holds it.
            foreach (ResourceDictionary dict in Application.Current.Resources.MergedDictionaries) {
                if (dict.Contains("Language.Descripiton")) {
                    return dict;
                }
            }
            return null;
        }
    }
}
