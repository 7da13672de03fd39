/*
 * Checks through reflection that the form's private Level and GameId split a packed difficulty
 * entry when the list holds only two entries, creating the form with GetUninitializedObject so
 * that no constructor or window setup runs.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

namespace SolveSudoku.Tests
{
    public class FormTests
    {
        [Fact]
        public void DifficultyEntriesDecodeWhateverTheirCount()
        {
            // An aborted Generate games saves fewer than 10000 entries, packed as level * 10000 + game.
            FrmSolveSudoku form = (FrmSolveSudoku)FormatterServices.GetUninitializedObject(typeof(FrmSolveSudoku));
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(FrmSolveSudoku).GetField("difficulty", flags).SetValue(form, new ArrayList { 10, 10067 });
            // Entry 1 is 10067, which the packing above splits into level 10067 / 10000 = 1 and
            // game 10067 % 10000 = 67.
            Assert.Equal(1, typeof(FrmSolveSudoku).GetMethod("Level", flags).Invoke(form, new object[] { 1 }));
            Assert.Equal(67, typeof(FrmSolveSudoku).GetMethod("GameId", flags).Invoke(form, new object[] { 1 }));
        }
    }
}
