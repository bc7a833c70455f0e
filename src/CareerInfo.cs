using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's career: skill, money, the tutorial flag and the career events completed.
/// </summary>
public class CareerInfo : ISerializable
{
    /// <summary>
    /// How far one race moves the skill: a win raises it by this much, a last place lowers it by
    /// as much.
    /// </summary>
    public const float SkillStep = 0.05f;

    private List<int> eventsCompleted = new List<int>();

    public CareerInfo()
    {
        Skill = 0.5f;
        MainCurrency = 0;
        InGameTutorialPlayed = false;
    }

    /// <summary>
    /// From 0 to 1; the difficulty of the career races.
    /// </summary>
    public float Skill { get; private set; }
    public int MainCurrency { get; private set; }
    public bool InGameTutorialPlayed { get; set; }

    public bool IsEventCompleted(int episode, int eventPos)
    {
        return eventsCompleted.Contains(EventKey(episode, eventPos));
    }

    /// <summary>
    /// After a finished race: records the career event and moves the skill by the finishing
    /// position, then pays the race's reward.
    /// </summary>
    public void UpdateWithRaceResults(GameSetupInfo setupInfo)
    {
        if (setupInfo.GameType == GameType.Career)
        {
            int key = EventKey(setupInfo.CareerEpisode, setupInfo.CareerEventIndex);
            if (!eventsCompleted.Contains(key))
            {
                eventsCompleted.Add(key);
            }

            int position = setupInfo.Results.FinishingPositions[0];
            int lastPosition = setupInfo.NumPlayers - 1;
            float result = lastPosition > 0 ? 1.0f - 2.0f * position / lastPosition : 1.0f;
            Skill = Mathf.Clamp01(Skill + SkillStep * result);
        }
        MainCurrency += GetMoneyReward(setupInfo);
    }

    /// <summary>
    /// The money for the finishing position plus 250 for every coin collected.
    /// </summary>
    public static int GetMoneyReward(GameSetupInfo setupInfo)
    {
        int[] rewards = GameConstants.MoneyRewardPerPosition;
        int position = Mathf.Min(setupInfo.Results.FinishingPositions[0], rewards.Length - 1);
        return rewards[position] + setupInfo.Results.NumCoinsCollected * GameConstants.MoneyPerCoin;
    }

    public void Serialize(IBasicSerializer serializer, string attribName)
    {
        serializer.StartObject(attribName);
        serializer.Serialize("skill", Skill);
        serializer.Serialize("mainCurrency", MainCurrency);
        serializer.Serialize("inGameTutorialPlayed", InGameTutorialPlayed ? 1 : 0);
        serializer.Serialize("numEventsCompleted", eventsCompleted.Count);
        for (int i = 0; i < eventsCompleted.Count; ++i)
        {
            serializer.Serialize("eventsCompleted[" + i + "]", eventsCompleted[i]);
        }
        serializer.EndObject(attribName);
    }

    public bool Deserialize(IBasicDeserializer deserializer)
    {
        bool loaded = true;
        float skill = Skill;
        int mainCurrency = MainCurrency;
        int tutorialPlayed = InGameTutorialPlayed ? 1 : 0;
        int numEvents = 0;
        loaded = deserializer.Deserialize("skill", ref skill) && loaded;
        loaded = deserializer.Deserialize("mainCurrency", ref mainCurrency) && loaded;
        loaded = deserializer.Deserialize("inGameTutorialPlayed", ref tutorialPlayed) && loaded;
        loaded = deserializer.Deserialize("numEventsCompleted", ref numEvents) && loaded;
        Skill = skill;
        MainCurrency = mainCurrency;
        InGameTutorialPlayed = tutorialPlayed != 0;
        eventsCompleted.Clear();
        for (int i = 0; i < numEvents; ++i)
        {
            int key = 0;
            loaded = deserializer.Deserialize("eventsCompleted[" + i + "]", ref key) && loaded;
            eventsCompleted.Add(key);
        }
        return loaded;
    }

    /// <summary>
    /// One number for an event: episode * 1000 + position in the episode.
    /// </summary>
    private static int EventKey(int episode, int eventPos)
    {
        return episode * 1000 + eventPos;
    }
}
