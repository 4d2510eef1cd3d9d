using TMPro;
using Xunit;

public class ValidatorTests
{
    // Types each character into an empty field as the field does: the validator edits the text
    // and the caret, and a returned 0 rejects the character.
    static (string text, int caret, string rejected) Type(TMP_InputValidator validator, string characters)
    {
        string text = "", rejected = "";
        int caret = 0;
        foreach (var ch in characters)
        {
            if (validator.Validate(ref text, ref caret, ch) == 0) { rejected += ch; }
        }
        return (text, caret, rejected);
    }

    [Fact]
    public void DigitValidatorKeepsDigitsOnly() =>
        Assert.Equal(("123", 3, "a"), Type(new TMP_DigitValidator(), "12a3"));

    [Fact]
    public void PhoneNumberValidatorFormatsDigits() =>
        Assert.Equal(("(555) 123-4567", 14, "x"), Type(new TMP_PhoneNumberValidator(), "555x1234567"));
}
