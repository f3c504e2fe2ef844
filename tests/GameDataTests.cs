/*
 * Checks that NewGameRound draws six different quest modes, never Null or SuddenDeath, before any
 * repeats, and that it keeps a quest already set.
 */
using System.Collections.Generic;
using Xunit;

public class GameDataTests
{
    [Fact]
    public void QuestCyclePlaysEveryQuestModeOnceBeforeRepeating()
    {
        var gameData = new GameData();
        var picked = new HashSet<QuestMode.QuestType>();
        for (int round = 0; round < 6; round++)
        {
            // Resetting to Null makes NewGameRound draw; picked.Add fails the assertion on any
            // repeat within the six.
            gameData.CurrentQuestMode = QuestMode.QuestType.Null;
            gameData.NewGameRound();
            Assert.True(picked.Add(gameData.CurrentQuestMode));
        }
        Assert.DoesNotContain(QuestMode.QuestType.Null, picked);
        Assert.DoesNotContain(QuestMode.QuestType.SuddenDeath, picked);
        Assert.Equal(6, gameData.GameRound);

        gameData.CurrentQuestMode = QuestMode.QuestType.Null;
        gameData.NewGameRound();
        Assert.Contains(gameData.CurrentQuestMode, picked);

        // A round that keeps a quest already set does not pick another.
        QuestMode.QuestType kept = gameData.CurrentQuestMode;
        gameData.NewGameRound();
        Assert.Equal(kept, gameData.CurrentQuestMode);
    }
}
