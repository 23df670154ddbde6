using System;
using System.Collections;
using System.IO;
using System.Text;
using Prj.Coroutine;
using Prj.Cryptography;
using Prj.StateMachine;
using Prj.StateMachine.Event;
using Prj.StateMachine.State;
using Prj.Tar;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    public class FoundationTests : EngineTest
    {
        [Fact]
        public void AesRoundTripNeedsTheSameKey()
        {
            // The sealed bytes must be recognised as encrypted and the plain bytes must not, and
            // decrypting with the same key must return the plain bytes exactly.
            var plain = Encoding.UTF8.GetBytes("ron: 8000 points");
            var sealedBytes = AESUtil.Encrypt(plain, new AESUtil.Key("player-key"));
            Assert.True(AESUtil.IsEncrypted(sealedBytes));
            Assert.False(AESUtil.IsEncrypted(plain));
            Assert.Equal(plain, AESUtil.Decrypt(sealedBytes, new AESUtil.Key("player-key")));
            // A wrong key may either throw inside Decrypt or return other bytes. The lambda turns
            // the second case into an InvalidDataException, so ThrowsAny passes in both cases and
            // fails only if the wrong key gives back the plain text.
            Assert.ThrowsAny<Exception>(() =>
            {
                var other = AESUtil.Decrypt(sealedBytes, new AESUtil.Key("another-key"));
                if (other == null || !other.AsSpan().SequenceEqual(plain)) throw new InvalidDataException();
            });
        }

        /// <summary>A save too large for its fixed-size file fails, and the file keeps the save before it.</summary>
        [Fact]
        public void ASaveTooLargeForItsFixedSizeFileKeepsTheSaveBefore()
        {
            // Setup must succeed before the reserved files can be written or read.
            Assert.True(LocalStorage.Setup());
            LocalStorage.Write(LocalStorage.ReserveFile.PlayerSeedCounter, new Hashtable { { "cnt", 7 } });
            // The same save with a 200-character note added no longer fits the reserved file's
            // fixed size, so Write throws. Reading back must still give the earlier count, 7,
            // which the non-throwing getter returns as a double.
            Assert.ThrowsAny<Exception>(() => LocalStorage.Write(LocalStorage.ReserveFile.PlayerSeedCounter, new Hashtable { { "cnt", 7 }, { "note", new string('x', 200) } }));
            Assert.Equal(7.0, JSONUtil.NoExeption.GetNumberFromJSON(LocalStorage.Read(LocalStorage.ReserveFile.PlayerSeedCounter), "cnt"));
        }

        [Fact]
        public void TarArchiveIsReadBack()
        {
            // The second entry is 700 bytes: one full 512-byte tar block and part of another.
            // Getting back exactly 700 bytes shows the padding of the last block is not read as
            // content.
            var tar = new TarFile();
            tar.AddEntry("avatar/face.bin", new byte[] { 1, 2, 3, 4, 5 });
            tar.AddEntry("voice/list.txt", Encoding.UTF8.GetBytes(new string('x', 700)));
            byte[] image;
            // The writer is flushed before ToArray so that any bytes it still buffers are in the
            // stream.
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms)) { tar.WriteTo(w); w.Flush(); image = ms.ToArray(); }

            var back = TarFile.Read(image);
            Assert.Equal(2, back.Count);
            Assert.Equal("avatar/face.bin", back[0].Name);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, back[0].Content);
            Assert.Equal(700, back[1].Content.Length);
        }

        [Fact]
        public void AsyncTarFileWritesItsEntries()
        {
            // GetTempFileName creates an empty file to write over. Write works asynchronously, so
            // the test spins for up to 5000 ms until the status is Ready and only then reads the
            // file.
            var path = Path.GetTempFileName();
            var tar = new AsyncTarFile();
            tar.TarFileData.AddEntry("header.json", new byte[] { 1, 2, 3 });
            tar.Write(path);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => tar.CurrentStatus == AsyncTarFile.Status.Ready, 5000));
            Assert.Equal(new byte[] { 1, 2, 3 }, TarFile.Read(path)[0].Content);
        }

        [Fact]
        public void JsonIsParsedAndWrittenBack()
        {
            // Numbers come back as doubles (1200 as 1200.0), and the array as a double array.
            var json = MJM.JSONUtil.ToJSONObject("{\"nickname\":\"ton\",\"chip\":1200,\"riichi\":true,\"hand\":[1,2,3]}");
            Assert.Equal("ton", MJM.JSONUtil.GetStringFromJSON(json, "nickname"));
            Assert.Equal(1200.0, MJM.JSONUtil.GetNumberFromJSON(json, "chip"));
            Assert.True(MJM.JSONUtil.GetBooleanFromJSON(json, "riichi"));
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, MJM.JSONUtil.GetNumberArrayFromJSON(json, "hand"));

            // Indenting the object and parsing the result again must give an equal object. A
            // top-level array is not an object, so ToJSONObject answers null for it.
            var back = MJM.JSONUtil.ToJSONObject(MJM.JSONUtil.MakeIndentFormattedJSONString(json));
            Assert.True(MJM.JSONUtil.CompareJSONObject(json, back));
            Assert.Null(MJM.JSONUtil.ToJSONObject("[1,2]"));
        }

        [Fact]
        public void JsonWithAClosingBraceInAStringIsStillIndented()
        {
            // The closing brace inside the string "ton}" must not be taken as the end of the
            // object. With newlines and spaces removed, the indented text must match the input
            // exactly; none of the strings here contain spaces, so the stripping cannot hide a
            // change.
            var text = MJM.JSONUtil.MakeIndentFormattedJSONString("{\"nickname\":\"ton}\",\"chip\":1200}");
            Assert.Equal("{\"nickname\":\"ton}\",\"chip\":1200}", text.Replace("\n", "").Replace(" ", ""));
        }

        [Fact]
        public void JsonGettersThrowOnAMissingKeyWhereTheNoExceptionOnesAnswerNull()
        {
            // "chip" holds a string, so a missing key and a value of the wrong type both make
            // GetNumberFromJSON throw, while the NoExeption getter answers null for both.
            var json = MJM.JSONUtil.ToJSONObject("{\"chip\":\"many\"}");
            Assert.ThrowsAny<Exception>(() => MJM.JSONUtil.GetNumberFromJSON(json, "gold"));
            Assert.ThrowsAny<Exception>(() => MJM.JSONUtil.GetNumberFromJSON(json, "chip"));
            Assert.Null(MJM.JSONUtil.NoExeption.GetNumberFromJSON(json, "gold"));
            Assert.Null(MJM.JSONUtil.NoExeption.GetNumberFromJSON(json, "chip"));
        }

        /// <summary>
        /// A table machine that starts in Waiting. Sit moves Waiting to Playing only if the event
        /// has more than zero seats, Sit moves Playing back to Waiting with no guard, and Close
        /// moves any state to Closed.
        /// </summary>
        class Table : StateMachineBase<Table>
        {
            public bool Open;
            public readonly System.Collections.Generic.List<string> Entered = new System.Collections.Generic.List<string>();
            protected override Type InitialStateType { get { return typeof(Waiting); } }
            protected override TransitionTable<Table> transitionTable
            {
                get
                {
                    return new TransitionTable<Table>(
                        new TransitionRowWithGuard<Table, Waiting, Sit, Playing>(e => ((Sit)e).Seats > 0),
                        new TransitionRow<Table, Playing, Sit, Waiting>(),
                        new TransitionRowAnyState<Table, Close, Closed>());
                }
            }
        }
        class Sit : IEvent { public int Seats; }
        class Close : IEvent { }
        /// <summary>
        /// Each state adds its own runtime type name on entry, so Entered lists the states in the
        /// order they were entered.
        /// </summary>
        class Logged : StateBase<Table> { public override void OnEntry(IEvent e, Table m) { m.Entered.Add(GetType().Name); } }
        class Waiting : Logged { }
        class Playing : Logged { }
        class Closed : Logged { }

        /// <summary>
        /// Trace: Sit with 0 seats fails the guard, so the table stays in Waiting. Close applies
        /// from any state, giving Closed. Sit with 4 seats has no row from Closed, so the table
        /// stays there. On the second table, Start itself enters Waiting, and the two Sit events
        /// give Playing and then Waiting, which is the three-name log.
        /// </summary>
        [Fact]
        public void StateMachineTakesItsTransitionsWhereTheGuardsAllow()
        {
            var table = new Table();
            table.Start();
            table.ProcessEvent(new Sit { Seats = 0 });
            Assert.IsType<Waiting>(table.CurrentState);
            table.ProcessEvent(new Close { });
            Assert.IsType<Closed>(table.CurrentState);
            table.ProcessEvent(new Sit { Seats = 4 });
            Assert.IsType<Closed>(table.CurrentState);

            var other = new Table();
            other.Start();
            other.ProcessEvent(new Sit { Seats = 4 });
            other.ProcessEvent(new Sit { Seats = 4 });
            Assert.Equal(new[] { "Waiting", "Playing", "Waiting" }, other.Entered);
        }

        class Runner : MonoBehaviour { }

        /// <summary>
        /// Deal waits one frame and hands on 13. Double waits 0.1 s and hands on twice its input.
        /// </summary>
        static IEnumerator Deal(Action<int> done) { yield return null; done(13); }
        static IEnumerator Double(int tiles, Action<int> done) { yield return new WaitForSeconds(0.1f); done(tiles * 2); }

        [Fact]
        public void CoroutineTaskChainRunsToItsEnd()
        {
            int finished = 0;
            // ContinueWith passes Deal's 13 into Double, so the chain's result is 13 × 2 = 26,
            // with no error.
            var task = Task<int>.Create(Deal).ContinueWith<int>(Double);
            var runner = new GameObject("runner").AddComponent<Runner>();
            runner.StartCoroutine(task.OnComplete(() => finished++));
            Assert.True(EngineLoop.RunUntil(() => finished == 1, 60));
            Assert.Equal(26, task.Result);
            Assert.Null(task.Error);
        }

        static IEnumerator Step(Action done) { yield return null; done(); }

        [Fact]
        public void CoroutineTaskChainStopsWhenItsInterrupterAsks()
        {
            bool quit = false;
            int later = 0, finished = 0;
            // The first step sets quit after one frame. InterruptOn then stops the chain before
            // the continuation runs, yet OnComplete still fires once. Five more frames after that
            // confirm that later stays 0.
            var task = Task.Create(() => Step(() => quit = true)).InterruptOn(() => quit)
                .ContinueWith(() => Step(() => later++));
            var runner = new GameObject("runner").AddComponent<Runner>();
            runner.StartCoroutine(task.OnComplete(() => finished++));
            Assert.True(EngineLoop.RunUntil(() => finished == 1, 60));
            EngineLoop.Run(5);
            Assert.Equal(0, later);
        }
    }
}
