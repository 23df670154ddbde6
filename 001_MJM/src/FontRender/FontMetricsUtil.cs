/*
 * Approximates vertical metrics for a font at one size. It loads the printable ASCII glyphs (codes
 * 32 to 126), then takes the highest maxY, the lowest minY and the most frequent minY among them,
 * and packs these with the size into a FontMetrics.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

namespace FontRender
{
    // ある特定のフォント・サイズにおいて B が写るかどうかで
    // フォントの中央が正しく決定できるかどうのが変わる。
    // このため、小さいフォントにおいては若干の不都合が生じる。
    // Configuration に関する各種パラメータから疑似的に
    // フォントの metrics を再現する
    public class FontMetricsUtil: MonoBehaviour {
        public static FontMetrics GetFontMetrics(Font font, int fontSize) {

            // ( 疑似的な )文字の疑似的な範囲を再現した文字列
            // 実際に存在する全ての文字列を網羅しなくても構わない

            // ここでは Ascii 32 ~ 126 までの文字を埋め込んでいる。
            StringBuilder sb = new StringBuilder();
            for (int i = 32; i < 127; i ++) {
                sb.Append( (char) i); // 32 ~ 126
            }
            string text = sb.ToString();

            // Glyphs must be rasterized at this size before GetCharacterInfo can report them; any
            // it still cannot find return false and are skipped.
            font.RequestCharactersInTexture(text, fontSize);

            // distance histogram の初期化
            Dictionary<float, int> distanceFrequency
            = new Dictionary<float, int>();

            // If no glyph is found, both stay infinite and bestDistance stays 0.
            float maxMaxY = float.NegativeInfinity;
            float minMinY = float.PositiveInfinity;

            // 文字の範囲の取得
            for (int i = 0; i < text.Length; ++ i) {
                CharacterInfo ch;
                if (font.GetCharacterInfo(text[i], out ch, fontSize)) {
                    float minY = ch.minY;
                    float maxY = ch.maxY;

                    // Bearing の度数分布
                    if (distanceFrequency.ContainsKey(minY)) {
                        // The histogram keys on exact float minY values, so glyphs are counted
                        // together only when their minY is identical.
                        distanceFrequency[minY] += 1;
                    } else {
                        distanceFrequency[minY] = 1;
                    }

                    if (maxY > maxMaxY) maxMaxY = maxY;
                    if (minY < minMinY) minMinY = minY;
                }
            }

            // 最頻度となる経験的な Bearing を近似として得る
            int appearNumber = 0;
            float bestDistance = 0.0f;

            foreach ( KeyValuePair<float, int> pair in distanceFrequency )
            {
                // Strict comparison keeps the first key enumerated among ties; for example, counts
                // {0: 80, -2: 15} give bestDistance 0.
                if ( pair.Value > appearNumber) {
                    appearNumber = pair.Value;
                    bestDistance = pair.Key;
                }
            }

            return new FontMetrics(
                fontSize,
                maxMaxY,
                minMinY,
                bestDistance
            );
        }
    }
}
