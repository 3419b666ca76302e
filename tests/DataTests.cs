/*
 * Checks two paths: ParserEngine turning tag markup into an ordered list of typed PageContent
 * blocks, and PlayerData coming back intact after a save to a temporary file and a load.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Utils;
using Xunit;

public class DataTests
{
    [Fact]
    public void ParseSplitsMarkupIntoTypedBlocksInOrder()
    {
        List<PageContent> blocks = new ParserEngine().Parse("<p>Hi there.</p><img>cat</img><x>skip</x><inv>Read me.</inv><pm>One\nTwo</pm>");
        // Five elements go in and four blocks come out, because the x element yields none; p, img,
        // inv and pm map in order to Prose, Img, Inv and Poem.
        Assert.Equal(new[] { "Prose", "Img", "Inv", "Poem" }, blocks.ConvertAll(b => b.type));
        Assert.Equal(new[] { "Hi there.", "cat", "Read me.", "One\nTwo" }, blocks.ConvertAll(b => b.final));
        // An unclosed tag must surface as an XmlException.
        Assert.ThrowsAny<XmlException>(() => new ParserEngine().Parse("<p>open"));
    }

    [Fact]
    public void PlayerDataKeepsEveryFieldAcrossSaveAndLoad()
    {
        string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "PlayerInfo.dat");
        var data = new PlayerData(4);
        data.SetCourse(2);
        data.SetClass(1);
        data.SetFirstUser(true);
        data.SetTutorial(0, true);
        data.SetTutorial(3, true);
        data.Save(path);

        PlayerData loaded = PlayerData.Load(path);
        Assert.Equal(2, loaded.GetCourse());
        Assert.Equal(1, loaded.GetClass());
        Assert.True(loaded.GetFirstUser());
        // Tutorials 1 and 2 were never set, so they must load as false.
        Assert.Equal(new[] { true, false, false, true }, new[] { loaded.GetTutorial(0), loaded.GetTutorial(1), loaded.GetTutorial(2), loaded.GetTutorial(3) });
        Assert.Throws<FileNotFoundException>(() => PlayerData.Load(path + ".missing"));
    }
}
