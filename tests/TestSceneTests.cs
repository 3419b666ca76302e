/*
 * Checks the Test scene, which builds three Page objects whose TextPic texts wrap each word in a
 * link tag named after that word; following a link writes the word into the tapped Text on the
 * same page.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class TestSceneTests
{
    [Fact]
    public void EveryWordIsALinkThatShowsItselfWhenTapped()
    {
        using var app = new App();
        Player.Load("Test");
        Player.Frame();
        Assert.Equal(3, app.Count("Page(Clone)"));
        Assert.Equal("<a=My>My</a> <a=Cat>Cat</a> ", app.Find<TextPic>("title").text);
        string body = app.Find<TextPic>("body", 2).text;
        // The backreference requires each tag's name to equal the word it wraps, followed by one
        // space.
        Assert.Equal("We go to the park on Sunday.".Split(' '), Regex.Matches(body, "<a=([^>]*)>\\1</a> ").Select(m => m.Groups[1].Value).Take(7).ToArray());
        // Matches covering the whole length mean the body holds nothing but link, word and space
        // units.
        Assert.Equal(body.Length, Regex.Matches(body, "<a=([^>]*)>\\1</a> ").Sum(m => m.Length));

        // Only page 2's tapped text changes, and page 1's stays empty.
        app.Do("link body park");
        Assert.Equal("park", app.Find<Text>("tapped", 2).text);
        Assert.Equal("", app.Find<Text>("tapped").text);

        // Links still work after the text object is deactivated and reactivated.
        GameObject text = app.Find<TextPic>("body", 2).gameObject;
        text.SetActive(false);
        text.SetActive(true);
        app.Do("link body go");
        Assert.Equal("go", app.Find<Text>("tapped", 2).text);
    }
}
