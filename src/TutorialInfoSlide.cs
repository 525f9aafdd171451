/*
 * One tutorial info slide, made of text and a sprite loaded from Resources by path. Only the text
 * and the path are saved, so the sprite is loaded again whenever the slide is built or loaded.
 */
using UnityEngine;

public class TutorialInfoSlide : IXmlStorable<TutorialInfoSlideXml>
{
    public string text;
    public Sprite sprite;
    public string spriteFile;

    public TutorialInfoSlide() { }
    public TutorialInfoSlide(TutorialInfoSlideXml xml)
    {
        Load(xml);
    }
    public TutorialInfoSlide(string text, string spriteFile)
    {
        this.text = text;
        this.spriteFile = spriteFile;
        // Resources.Load returns null when no sprite exists at that path.
        sprite = Resources.Load<Sprite>(spriteFile);
    }

    public void Load(TutorialInfoSlideXml xml)
    {
        text = xml.text;
        spriteFile = xml.spriteFile;
        sprite = Resources.Load<Sprite>(spriteFile);
    }

    public TutorialInfoSlideXml Save(TutorialInfoSlideXml xml = null)
    {
        if (xml == null)
        {
            xml = new TutorialInfoSlideXml();
        }

        xml.text = this.text;
        // The sprite object is not stored, only the path it was loaded from.
        xml.spriteFile = this.spriteFile;

        return xml;
    }
}
