/// <summary>
/// Identifies one event: scenario, chapter, category (EventData.EventType) and index. The plot class
/// is named after scenario, chapter and index.
/// </summary>
public class EventID
{
    public int scenario;
    public int chapter;
    public int category;
    public int index;

    public EventID(int scenario, int chapter, int category, int index)
    {
        this.scenario = scenario;
        this.chapter = chapter;
        this.category = category;
        this.index = index;
    }
}
