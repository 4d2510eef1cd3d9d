/*
 * Two input validators for TextMeshPro fields. Each takes the current text, the caret position and
 * the typed character by reference, and returns the character to accept it or (char)0 to reject
 * it. The digit validator appends any digit to the end. The phone validator appends digits and
 * inserts the punctuation of the (555) 555-5555 pattern, choosing what to add from the current
 * text length.
 */
using UnityEngine;
using System;


namespace TMPro
{
    [Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Returning (char)0 rejects the character; an accepted digit is added to the text
            // and moves the caret one place.
            if (ch >= '0' && ch <= '9')
            {
                // The digit is appended at the end whatever pos was on entry.
                text = text + ch;
                pos += 1;
                return ch;
            }

            return (char)0;
        }
    }

    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {

            Debug.Log("Trying to validate...");

            // We only want to accept digits for phone number fields...
            if (ch < '0' || ch > '9')
                return (char)0;

            // The text length alone picks the formatting step; the caret position passed in is not
            // read.
            int count = text.Length;

            // Only the iteration where i equals count edits the text, and every case also sets
            // pos, so the final pos comes from that iteration: "(555" (count 4) with '1' becomes
            // "(555) 1" with pos 7.
            for (int i = 0; i < count + 1; i++)
            {

                // (555) 555-5555
                switch (i)
                {
                    // ( |
                    case 0:
                        if (i == count)
                            text = "(" + ch;
                        pos = 2;
                        break;
                    // (5 |
                    case 1:
                        if (i == count)
                            text = text + ch;
                        pos = 2;
                        break;
                    // (55 |
                    case 2:
                        if (i == count)
                            text = text + ch;
                        pos = 3;
                        break;
                    // (555| )
                    case 3:
                        if (i == count)
                            text = text + ch + ")" + " ";
                        pos = 6;
                        break;
                    // (555) | 
                    case 4:
                        if (i == count)
                            text = text + ")" + " " + ch;
                        pos = 7;
                        break;
                    // (555) |
                    case 5:
                        if (i == count)
                            text = text + " " + ch;
                        pos = 7;
                        break;
                    // (555) 5|
                    case 6:
                        if (i == count)
                            text = text + ch;
                        pos = 7;
                        break;
                    // (555) 55|
                    case 7:
                        if (i == count)
                            text = text + ch;
                        pos = 8;
                        break;
                    // (555) 555| -
                    case 8:
                        if (i == count)
                            text = text + ch + "-";
                        pos = 10;
                        break;
                    // (555) 555-| 
                    case 9:
                        if (i == count)
                            text = text + "-" + ch;
                        pos = 11;
                        break;
                    // (555) 555-5|
                    case 10:
                        if (i == count)
                            text = text + ch;
                        pos = 11;
                        break;
                    // (555) 555-55|
                    case 11:
                        if (i == count)
                            text = text + ch;
                        pos = 12;
                        break;
                    // (555) 555-555|
                    case 12:
                        if (i == count)
                            text = text + ch;
                        pos = 13;
                        break;
                    // (555) 555-5555|
                    case 13:
                        if (i == count)
                            text = text + ch;
                        pos = 14;
                        break;

                }
            }

            // Once the text holds 14 or more characters no case after 13 matches, so the text
            // stays unchanged, pos ends at 14, and the digit is still returned.
            return ch;
        }
    }
}
