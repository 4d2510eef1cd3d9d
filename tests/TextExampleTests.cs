using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The TextMesh Pro examples, through the host's scene and typed lines.</summary>
public class TextExampleTests
{
    [Fact]
    public void Benchmark03SpawnsLabelsOfTheChosenKind()
    {
        Program.Start("benchmark");
        Program.Run("wait 0.02");
        var pro = UnityEngine.Object.FindObjectsOfType<TextMeshPro>();
        Assert.Equal(12, pro.Length);
        Assert.All(pro, t => Assert.Equal(("@", 96f), (t.text, t.fontSize)));
        var mesh = UnityEngine.Object.FindObjectsOfType<TextMesh>();
        Assert.Equal(12, mesh.Length);
        Assert.All(mesh, t => Assert.Equal(("@", 96, "blank", t.font.material), (t.text, t.fontSize, t.font.name, t.GetComponent<Renderer>().sharedMaterial)));
    }

    // A field types each character through the validator, which edits the text and the caret; a
    // returned 0 rejects the character.
    [Fact]
    public void DigitValidatorKeepsDigitsOnly() =>
        Assert.Equal("TMP_DigitValidator: \"123\" caret 3, rejected \"a\"", Program.Type("TMP_DigitValidator", "12a3"));

    [Fact]
    public void PhoneNumberValidatorFormatsDigits() =>
        Assert.Equal("TMP_PhoneNumberValidator: \"(555) 123-4567\" caret 14, rejected \"x\"", Program.Type("TMP_PhoneNumberValidator", "555x1234567"));
}
