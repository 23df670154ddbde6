using System;
using System.Collections;
using System.IO;
using System.Text;
using Prj.Coroutine;
using Prj.Cryptography;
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
            var plain = Encoding.UTF8.GetBytes("ron: 8000 points");
            var sealedBytes = AESUtil.Encrypt(plain, new AESUtil.Key("player-key"));
            Assert.True(AESUtil.IsEncrypted(sealedBytes));
            Assert.False(AESUtil.IsEncrypted(plain));
            Assert.Equal(plain, AESUtil.Decrypt(sealedBytes, new AESUtil.Key("player-key")));
            Assert.ThrowsAny<Exception>(() =>
            {
                var other = AESUtil.Decrypt(sealedBytes, new AESUtil.Key("another-key"));
                if (other == null || !other.AsSpan().SequenceEqual(plain)) throw new InvalidDataException();
            });
        }

        [Fact]
        public void TarArchiveIsReadBack()
        {
            var tar = new TarFile();
            tar.AddEntry("avatar/face.bin", new byte[] { 1, 2, 3, 4, 5 });
            tar.AddEntry("voice/list.txt", Encoding.UTF8.GetBytes(new string('x', 700)));
            byte[] image;
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms)) { tar.WriteTo(w); w.Flush(); image = ms.ToArray(); }

            var back = TarFile.Read(image);
            Assert.Equal(2, back.Count);
            Assert.Equal("avatar/face.bin", back[0].Name);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, back[0].Content);
            Assert.Equal(700, back[1].Content.Length);
        }

        class Runner : MonoBehaviour { }

        static IEnumerator Deal(Action<int> done) { yield return null; done(13); }
        static IEnumerator Double(int tiles, Action<int> done) { yield return new WaitForSeconds(0.1f); done(tiles * 2); }

        [Fact]
        public void CoroutineTaskChainRunsToItsEnd()
        {
            int finished = 0;
            var task = Task<int>.Create(Deal).ContinueWith<int>(Double);
            var runner = new GameObject("runner").AddComponent<Runner>();
            runner.StartCoroutine(task.OnComplete(() => finished++));
            Assert.True(EngineLoop.RunUntil(() => finished == 1, 60));
            Assert.Equal(26, task.Result);
            Assert.Null(task.Error);
        }
    }
}
