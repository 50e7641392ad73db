/*
 * Holds shared static settings and builds JavaScript snippets for a web view. Both builders return
 * a string that starts with "javascript:". The zoom script scales the font size of paragraphs,
 * lists and spans and removes their vertical margins. The top-div script inserts an empty spacer
 * of a given height at the start of the page body.
 */
using System;
using System.Globalization;

namespace Torritix.PrintStand.Mobile.Domain
{
    /// <summary>
    /// Constants
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Return max zoomlevel based on basic device width
        /// </summary>
        public static int MaxZoomLevel = 16;

        /// <summary>
        /// Array of the database tables definitions
        /// </summary>
        public static string[] TableNames = { 
            "Issue", "IssueSettings", "IssueStats", "Publication", 
            "ItemPaymentModel", "PaymentModelSettings", "Product", "User", "UserPurchase", 
            "UserProductPurchase", "ConsumedItem", "DataSyncLog", "RestoredProductPurchase",
            "Bookmark", "LoginLogItem", "LocalizedItem", "DbVersion", "Publisher", "UserCredential"
		};

        /// <summary>
        /// Collects every p, ul, ol and span element, then multiplies each one's computed pixel
        /// font size by zoomValue. For example, 16px with zoomValue 1.5 becomes 24px. parseInt
        /// drops any fraction first, so "16.5px" counts as 16. Lists also get a left margin equal
        /// to their new font size.
        /// </summary>
        public static string GetWebViewZoomInScript(decimal zoomValue)
        {
            // zoomValue is written with the invariant culture so the number always uses a '.'
            // decimal point. A culture that writes a comma would produce broken JavaScript
            // arithmetic.
            return "javascript:" +
                        "var supportedTags = ['p', 'ul', 'ol', 'span'];" +
                        "var elements = [];" +
                        "for(var i=0;i<supportedTags.length;i++){" +                        
                            "var tagElems=document.getElementsByTagName(supportedTags[i]);" +                        
                            "for(var j=0;j<tagElems.length;j++){" +
                                "elements.push(tagElems[j]);" +
                            "}" +
                        "}" +                        
                        "for(var i=0;i<elements.length;i++){" +
                            "var elem=elements[i];" +
                            "var current=window.getComputedStyle(elem)['font-size'];" +
                            "elem.style.fontSize=(parseInt(current.replace('px',''))*" + zoomValue.ToString(CultureInfo.InvariantCulture) + ").toString()+'px';" +
                            "elem.style['margin-top'] = '0px';" +
                            "elem.style['margin-bottom'] = '0px';" +
                            "var tag = elem.tagName.toLowerCase();" +                        
                            "if(tag == 'ol' || tag == 'ul'){" +                                
                                "elem.style['margin-left'] = elem.style.fontSize;" +
                            "}" +
                        "};" +
                        "delete elements;";

        }

        /// <summary>
        /// The doubled braces are literal JavaScript braces escaped for string.Format, and {0}
        /// becomes the height. For example, menuHeight 48 gives '48px'. The spacer goes before the
        /// body's first child, or is appended when the body has no children.
        /// </summary>
        public static string GetTopDivJS(int menuHeight)
        {
            return string.Format(
                    "javascript:" +
                    "var topDiv=document.createElement('div');" +
                    "topDiv.style.height = '{0}px';" +            
                    "if(document.body.childNodes.length > 0){{" +                        
                        "document.body.insertBefore(topDiv, document.body.childNodes[0]);" +
                    "}}else{{" +               
                        "document.getElementsByTagName('body')[0].appendChild(topDiv);" +                        
                    "}}",menuHeight);
        }


    }

}
