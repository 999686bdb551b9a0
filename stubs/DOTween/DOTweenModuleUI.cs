// Stand-in for DG.Tweening.DOTweenModuleUI (DOTween's UI module): fades of Image, Text and
// CanvasGroup, and Text typed out letter by letter.
using System;
using System.Text;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenManager.To<float, float, FloatOptions>(target, () => target.alpha, v => target.alpha = v,
                endValue, duration, TweenManager.Lerp, TweenManager.Distance);
        }

        /// <summary>Tweens only the alpha of the graphic's color; the other channels stay as they are.</summary>
        private static TweenerCore<Color, Color, ColorOptions> Fade(Graphic target, float endValue, float duration)
        {
            Color end = target.color;
            end.a = endValue;
            return TweenManager.To<Color, Color, ColorOptions>(target, () => target.color, v =>
                {
                    Color c = target.color;
                    c.a = v.a;
                    target.color = c;
                },
                end, duration, (s, e, t) =>
                {
                    Color c = s;
                    c.a = TweenManager.Lerp(s.a, e.a, t);
                    return c;
                }, (s, e) => Math.Abs(e.a - s.a));
        }

        /// <summary>Types endValue out over the duration; rich-text tags appear whole, not letter by letter.</summary>
        public static TweenerCore<string, string, StringOptions> DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            string end = endValue ?? string.Empty;
            return TweenManager.To<string, string, StringOptions>(target, () => target.text, v => target.text = v,
                end, duration, (s, e, t) => Typed(e, t, richTextEnabled), (s, e) => e.Length);
        }

        private static string Typed(string text, float t, bool richText)
        {
            if (t >= 1)
            {
                return text;
            }
            int letters = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int close = TagEnd(text, i, richText);
                if (close < 0)
                {
                    letters++;
                }
                else
                {
                    i = close;
                }
            }
            int shown = (int)Math.Round(letters * t);
            var result = new StringBuilder();
            letters = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int close = TagEnd(text, i, richText);
                if (close >= 0)
                {
                    // Tags are kept even after the cut, so that every opened tag is closed.
                    result.Append(text, i, close - i + 1);
                    i = close;
                }
                else if (letters < shown)
                {
                    result.Append(text[i]);
                    letters++;
                }
            }
            return result.ToString();
        }

        /// <summary>The index of the '>' closing a rich-text tag that starts at i, or -1.</summary>
        private static int TagEnd(string text, int i, bool richText)
        {
            return richText && text[i] == '<' ? text.IndexOf('>', i) : -1;
        }
    }
}
