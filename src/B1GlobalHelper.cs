/*
 * Static helpers for random picks, UI widget updates, text formatting and stat math. Every random
 * draw goes through B1GameClient.Instance.FixedRandomData, or through a B1FixedRandomData the
 * caller passes in. The price and kill-count formatters end by calling SetText on a dfControl. The
 * time-string methods call the SecondsTo* splitters. HandleFormat fills placeholders and then
 * passes the text through LocalizedGrammar, ProcessGrammar and HasFinalConsonant to pick Korean
 * particle forms. The special-option methods look up each option ID through B1DataNodeHelper and
 * fold the matching values into a number; all string building shares B1StringHelper.StrBuilder.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class B1GlobalHelper
{
    public static B1GameScore ScoreObject;

    /// <summary>
    /// Util에 있는 Gold, Cash를 쓰면 DB에서 확률정보 읽을때와 섞이므로 Util 내에서 별도로 매직스트링 사용한다.
    /// </summary>
    public const string Gold = "gold";
    public const string Cash = "cashpoint";
    /// <summary>
    /// Gold, Cash and Currency are the tag values PriceString matches. The two-parameter
    /// PriceString compares the tag exactly, so "Gold" gets no icon there, while the longer
    /// overload lowercases the tag first.
    /// </summary>
    public const string Currency = "currency";

    /// <summary>
    /// Draws one value in min..max from the shared generator and counts it as a hit when it is at
    /// or below Ratio, so the chance grows with Ratio. With min 1, max 100 and Ratio 30, any draw
    /// of 30 or less returns true.
    /// </summary>
    public static bool IsPick(int min, int max, ushort Ratio)
    {
        int value = B1GameClient.Instance.FixedRandomData.GetRandom(min, max);

        if (value <= Ratio)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Float form of the same test; the comparison is inclusive, so a draw exactly equal to Ratio
    /// is also a hit.
    /// </summary>
    public static bool IsPick(float min, float max, float Ratio)
    {
        float value = B1GameClient.Instance.FixedRandomData.GetRandom(min, max);

        if (value <= Ratio)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// DB Data 파싱하는 경우에는 B1Util.DB.SplitIntArray()를 사용하여 파싱할것
    /// </summary>
    public static int[] PickupAllRandom(int[] Ratio)
    {
        // Builds a draw order without repeats. Each round picks an index by weight, spreads that
        // entry's weight over the entries still left and zeroes every entry picked so far, so none
        // can come up twice. The caller's Ratio array is changed in place. Trace with {7,5,4}: if
        // round 0 picks index 0, 7 / 2 gives a share of 3, and 7 % 3 leaves 1 over. The array
        // becomes {0,8,7}, and the leftover goes to index 1, the largest unpicked entry, giving
        // {0,9,7}.
        int[] result = new int[Ratio.Length];

        for (int i = 0; i < Ratio.Length; i++)
        {
            //선택 하기
            int index = SelectIndexByProbability(Ratio);

            //선택 못한경우.
            if (index == -1)
            {
                // When no index comes back, the round is skipped and result[i] keeps its default
                // of 0.
                continue;
            }

            result[i] = index;

            //마지막 선택시에는 재분배 할 필요 없다.
            if (Ratio.Length == i + 1)
            {
                // Once the last slot is filled there are no further rounds to reweight for.
                break;
            }

            //재분배
            int divideValue = Ratio[index] / (Ratio.Length - (i + 1));
            //나눗셈에서 버려진 나머지값
            int modValue = divideValue > 0 ? Ratio[index] % divideValue : Ratio[index];

            int maxValue = 0;
            int maxValueIndex = -1;

            // maxValueIndex is found from weights before this round's share is added. This
            // round's pick is left out; entries picked before are already 0.
            for (int j = 0; j < Ratio.Length; j++)
            {
                if (maxValue < Ratio[j] && j != index)
                {
                    maxValue = Ratio[j];
                    maxValueIndex = j;
                }

                // Every entry gets the share, picked ones included. The inner loop then resets any
                // index already in result[0..i] to 0, so only unpicked entries keep the share.
                Ratio[j] += divideValue;

                for (int k = 0; k <= i; k++)
                {
                    if (result[k] == j)
                    {
                        Ratio[j] = 0;
                        break;
                    }
                }
            }

            // The leftover goes to the largest entry that has not been picked.
            if (maxValueIndex > -1)
            {
                Ratio[maxValueIndex] += modValue;
            }
        }

        return result;
    }

    /// <summary>
    /// startValue~endValue 범위의 인덱스를 리스트에 담아 셔플한다.<para/>
    /// 재분배를 하지 않는다. 확률 합계에 상관없이, 랜덤값 또한 min~max로 처음 뽑는 로직과 동일하기때문에.
    /// </summary>
    public static void PickUpAllRandomOnlyIndex(int startValue, int endValue, List<int> indexList)
    {
        // The list is cleared first so it holds only startValue..endValue inclusive; it stays
        // empty when startValue is above endValue.
        indexList.Clear();

        for (int i = startValue; i <= endValue; i++)
        {
            indexList.Add(i);
        }

        // Each position i swaps with a position drawn from i up to the last one (a Fisher–Yates
        // shuffle), so positions already passed are settled and never touched again.
        for (int i = 0; i < indexList.Count; i++)
        {
            //원래 Count range는 +1 해줘야하지만, Min의 차이만큼 -해줘서 range_min = random_count 이기때문에   +1 -1 상쇄
            int indexValue = B1GameClient.Instance.FixedRandomData.GetRandom(i, indexList.Count - 1);

            int temp = indexList[i];
            indexList[i] = indexList[indexValue];
            indexList[indexValue] = temp;
        }
    }

    /// <summary>
    /// Thin wrappers so callers draw from the same shared FixedRandomData as the pick helpers in
    /// this class.
    /// </summary>
    public static int GetRandom(int min, int max)
    {
        return B1GameClient.Instance.FixedRandomData.GetRandom(min, max);
    }

    public static float GetRandom(float min, float max)
    {
        return B1GameClient.Instance.FixedRandomData.GetRandom(min, max);
    }

    /// <summary>
    /// Roulette-wheel pick: the method sums the weights, draws randomValue with bounds 1 and sum,
    /// and returns the first index whose running total reaches it. With {10, 30, 60} the sum is
    /// 100; a draw of 25 passes index 0 (total 10) and stops at index 1 (total 40). A zero weight
    /// never raises the running total, so that entry can't be the first to reach the draw. -1 comes
    /// back only when no running total reaches randomValue.
    /// </summary>
    public static int SelectIndexByProbability(List<uint> probabilities)
    {
        int sum = 0;
        for (int i = 0; i < probabilities.Count; i++)
        {
            // Each uint weight is cast to int before it is added.
            sum += (int)probabilities[i];
        }

        int randomValue = B1GameClient.Instance.FixedRandomData.GetRandom(1, sum);

        int currWeight = 0;
        for (int i = 0; i < probabilities.Count; i++)
        {
            currWeight += (int)probabilities[i];
            if (currWeight >= randomValue)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Same walk as the List&lt;uint&gt; form, but it draws from the supplied generator instead of
    /// the client's shared one.
    /// </summary>
    public static int SelectIndexByProbability(List<uint> probabilities, B1FixedRandomData fixedRandomData)
    {
        int sum = 0;
        for (int i = 0; i < probabilities.Count; i++)
        {
            sum += (int)probabilities[i];
        }

        int randomValue = fixedRandomData.GetRandom(1, sum);

        int currWeight = 0;
        for (int i = 0; i < probabilities.Count; i++)
        {
            currWeight += (int)probabilities[i];
            if (currWeight >= randomValue)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Array form of the uint walk, drawing from the shared generator.
    /// </summary>
    public static int SelectIndexByProbability(uint[] probabilities)
    {
        int sum = 0;
        for (int i = 0; i < probabilities.Length; i++)
        {
            sum += (int)probabilities[i];
        }

        int randomValue = B1GameClient.Instance.FixedRandomData.GetRandom(1, sum);

        int currWeight = 0;
        for (int i = 0; i < probabilities.Length; i++)
        {
            currWeight += (int)probabilities[i];
            if (currWeight >= randomValue)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// int weights are added as they are; otherwise this is the same cumulative walk.
    /// </summary>
    public static int SelectIndexByProbability(List<int> probabilities)
    {
        int sum = 0;
        for (int i = 0; i < probabilities.Count; i++)
        {
            sum += probabilities[i];
        }

        int randomValue = B1GameClient.Instance.FixedRandomData.GetRandom(1, sum);

        int currWeight = 0;
        for (int i = 0; i < probabilities.Count; i++)
        {
            currWeight += probabilities[i];
            if (currWeight >= randomValue)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// List&lt;int&gt; walk that draws from the supplied generator.
    /// </summary>
    public static int SelectIndexByProbability(List<int> probabilities, B1FixedRandomData fixedRandomData)
    {
        int sum = 0;
        for (int i = 0; i < probabilities.Count; i++)
        {
            sum += probabilities[i];
        }

        int randomValue = fixedRandomData.GetRandom(1, sum);

        int currWeight = 0;
        for (int i = 0; i < probabilities.Count; i++)
        {
            currWeight += probabilities[i];
            if (currWeight >= randomValue)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// int[] walk drawing from the shared generator.
    /// </summary>
    public static int SelectIndexByProbability(int[] probabilities)
    {
        int sum = 0;
        for (int i = 0; i < probabilities.Length; i++)
        {
            sum += probabilities[i];
        }

        int randomValue = B1GameClient.Instance.FixedRandomData.GetRandom(1, sum);

        int currWeight = 0;
        for (int i = 0; i < probabilities.Length; i++)
        {
            currWeight += probabilities[i];
            if (currWeight >= randomValue)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// int[] walk drawing from the supplied generator.
    /// </summary>
    public static int SelectIndexByProbability(int[] probabilities, B1FixedRandomData fixedRandomData)
    {
        int sum = 0;
        for (int i = 0; i < probabilities.Length; i++)
        {
            sum += probabilities[i];
        }

        int randomValue = fixedRandomData.GetRandom(1, sum);

        int currWeight = 0;
        for (int i = 0; i < probabilities.Length; i++)
        {
            currWeight += probabilities[i];
            if (currWeight >= randomValue)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// ushort weights widen to int without a cast; the draw comes from the supplied generator.
    /// </summary>
    public static int SelectIndexByProbability(ushort[] probabilities, B1FixedRandomData fixedRandomData)
    {
        int sum = 0;
        for (int i = 0; i < probabilities.Length; i++)
        {
            sum += probabilities[i];
        }

        int randomValue = fixedRandomData.GetRandom(1, sum);

        int currWeight = 0;
        for (int i = 0; i < probabilities.Length; i++)
        {
            currWeight += probabilities[i];
            if (currWeight >= randomValue)
            {
                return i;
            }
        }

        return -1;
    }
    /// <summary>
    /// ushort[] walk drawing from the shared generator.
    /// </summary>
    public static int SelectIndexByProbability(ushort[] probabilities)
    {
        int sum = 0;
        for (int i = 0; i < probabilities.Length; i++)
        {
            sum += probabilities[i];
        }

        int randomValue = B1GameClient.Instance.FixedRandomData.GetRandom(1, sum);

        int currWeight = 0;
        for (int i = 0; i < probabilities.Length; i++)
        {
            currWeight += probabilities[i];
            if (currWeight >= randomValue)
            {
                return i;
            }
        }

        return -1;
    }
    /// <summary>
    /// Returns the offset from s to x horizontally and from s to y vertically as fractions. Without
    /// a GUIManager, the x delta is divided by 640 and the y delta by 1060 (1140 - 80). With one,
    /// the factors cancel, so both axes become delta * currY / screenSize.y; a delta of 100 with
    /// currY 2 and a height of 1000 gives 0.2. A null s returns zero, and a null x or y leaves that
    /// axis at 0.
    /// </summary>
    public static Vector2 GetInvenSlotTerm(dfControl s, dfControl x, dfControl y, float currY = 2)
    {
        Vector2 v = Vector2.zero;
        if (s != null)
        {
            if (x != null)
            {
                v.x = (x.Position.x - s.Position.x) / 640f;
                if (s.GUIManager != null)
                {
                    Vector2 screenSize = s.GUIManager.GetScreenSize();
                    float screenWidthScale = 640f / (screenSize.y / currY);
                    v.x = v.x * screenWidthScale;
                }
            }
            if (y != null)
            {
                v.y = (y.Position.y - s.Position.y) / (1140f - 80f);
                if (s.GUIManager != null)
                {
                    Vector2 screenSize = s.GUIManager.GetScreenSize();
                    v.y = v.y * currY * (1060f / screenSize.y);
                }
            }
        }
        return v;
    }
    /// <summary>
    /// Null-guarded setter, so callers can pass optional references without checking them first;
    /// SetVisible and SetEnable below follow the same pattern.
    /// </summary>
    public static void SetActive(GameObject obj, bool active)
    {
        if (obj != null)
        {
            obj.SetActive(active);
        }
    }

    public static void SetVisible(dfControl control, bool visible)
    {
        if (control != null)
        {
            control.IsVisible = visible;
        }
    }

    public static void SetEnable(dfControl control, bool enable)
    {
        if (control != null)
        {
            control.IsEnabled = enable;
        }
    }

    /// <summary>
    /// Only dfLabel and dfButton take the text; any other control type is left unchanged.
    /// </summary>
    public static void SetText(dfControl control, string text, bool overlapColor = true)
    {
        if (control != null)
        {
            if (control as dfLabel)
            {
                ((dfLabel)control).Text = text;
            }
            else if ((control as dfButton))
            {
                ((dfButton)control).Text = text;
            }
        }
    }

    /// <summary>
    /// Same type dispatch as the plain overload, but it also sets Color on the label or button.
    /// </summary>
    public static void SetText(dfControl control, string text, Color32 color)
    {
        if (control != null)
        {
            if (control as dfLabel)
            {
                ((dfLabel)control).Text = text;
                ((dfLabel)control).Color = color;
            }
            else if (control as dfButton)
            {
                ((dfButton)control).Text = text;
                ((dfButton)control).Color = color;
            }
        }
    }

    /// <summary>
    /// A panel gets a background sprite and a sprite its SpriteName. A button gets the same name
    /// for every state, so it looks the same when focused, pressed, hovered or disabled. dfPanel is
    /// tested first.
    /// </summary>
    public static void SetImage(dfControl control, string imageName)
    {
        if (control != null)
        {
            if (control as dfPanel)
            {
                ((dfPanel)control).BackgroundSprite = imageName;
            }
            else if (control as dfSprite)
            {
                ((dfSprite)control).SpriteName = imageName;
            }
            else if ((control as dfButton))
            {
                ((dfButton)control).BackgroundSprite = imageName;
                ((dfButton)control).FocusSprite = imageName;
                ((dfButton)control).PressedSprite = imageName;
                ((dfButton)control).HoverSprite = imageName;
                ((dfButton)control).DisabledSprite = imageName;
            }
        }
    }

    /// <summary>
    /// Sprites set Color and panels set BackgroundColor; labels and buttons are left unchanged.
    /// </summary>
    public static void SetColor(dfControl control, Color32 color)
    {
        if (control != null)
        {
            if (control as dfSprite)
            {
                ((dfSprite)control).Color = color;
            }
            else if (control as dfPanel)
            {
                ((dfPanel)control).BackgroundColor = color;
            }
        }
    }

    /// <summary>
    /// Groups digits in threes by taking the last three characters of the digit string until three
    /// or fewer remain. For 1234567 the steps give ",567", then ",234,567", then "1,234,567".
    /// </summary>
    public static string PriceString(int value, string tag)
    {
        string price = string.Empty;
        string temp = value.ToString();

        while (true)
        {
            if (temp.Length > 3)
            {
                price = B1StringHelper.StrBuilder
                    .Append(",")
                    .Append(temp.Substring(temp.Length - 3, 3))
                    .Append(price).ToString();
                temp = temp.Substring(0, temp.Length - 3);
            }
            else
            {
                price = B1StringHelper.StrBuilder
                    .Append(temp)
                    .Append(price).ToString();
                break;
            }
        }

        // The tag is compared case-sensitively, and an unknown tag returns the grouped number
        // alone. The icon markup here ends with a space.
        if (string.Equals(Gold, tag))
        {
            price = B1StringHelper.StrBuilder
                .Append("[sprite icon_gold] ")
                .Append(price).ToString();
        }
        else if (string.Equals(Cash, tag))
        {
            price = B1StringHelper.StrBuilder
                .Append("[sprite icon_key] ")
                .Append(price).ToString();
        }
        else if (string.Equals(Currency, tag))
        {
            price = B1StringHelper.StrBuilder
                .Append(LocalizedCurrency())
                .Append(price).ToString();
        }

        return price;
    }

    /// <summary>
    /// Same digit grouping, but the icon prefix is added only when useIcon is true, after the tag
    /// is lowercased, and the icon has no trailing space. The control shows appendBeforeStr + price
    /// + appendAfterStr, while the return value is the price without those affixes.
    /// </summary>
    public static string PriceString(dfControl control, int value, string tag = "", bool useIcon = false, string appendAfterStr = "", string appendBeforeStr = "")
    {
        string price = string.Empty;
        string temp = value.ToString();

        while (true)
        {
            if (temp.Length > 3)
            {
                price = B1StringHelper.StrBuilder
                    .Append(",")
                    .Append(temp.Substring(temp.Length - 3, 3))
                    .Append(price).ToString();
                temp = temp.Substring(0, temp.Length - 3);
            }
            else
            {
                price = B1StringHelper.StrBuilder
                    .Append(temp)
                    .Append(price).ToString();
                break;
            }
        }

        if (useIcon)
        {
            if (string.Equals(Gold, tag.ToLower()))
            {
                price = B1StringHelper.StrBuilder
                    .Append("[sprite icon_gold]")
                    .Append(price).ToString();
            }
            else if (string.Equals(Cash, tag.ToLower()))
            {
                price = B1StringHelper.StrBuilder
                    .Append("[sprite icon_key]")
                    .Append(price).ToString();
            }
            else if (string.Equals(Currency, tag.ToLower()))
            {
                price = B1StringHelper.StrBuilder
                    .Append(LocalizedCurrency())
                    .Append(price).ToString();
            }
        }

        SetText(control, B1StringHelper.StrBuilder
            .Append(appendBeforeStr)
            .Append(price)
            .Append(appendAfterStr).ToString());

        return price;
    }

    /// <summary>
    /// Hours are not wrapped at 24, so 90061 gives 25 h 1 m 1 s.
    /// </summary>
    public static void SecondsToHours(long secs, out long hour, out long min, out long sec)
    {
        hour = secs / 3600;
        min = (secs / 60) % 60;
        sec = secs % 60;
    }

    public static void SecondsToRemainTimeHoursAndMin(long secs, out long hour, out long min)
    {
        long leftover = secs % 60;

        //60초로 값 나누어 떨어지지 않고 남은값 있을경우 100분이 오면 100분0초로 온다. 용병터 1시간(3600초)에 UTCDate2Sec(DateTime.UtcNow) 값에 빼는 용도일경우에는 값이 딱 3600이 오지 않지만.
        //이럴경우에는 기존 1시간 단위에서 1분의 차이가 발생함. 100분0초가 온다면 60을 나누었을때 남은 분이 있으므로 이때는 101분으로 넘겨준다.
        if (leftover > 0)
        {
            //초단위가 남아있는경우 초단위로 나눈 나머지를 빼주어 60초 배수로 계산한다.
            secs = secs - leftover;
            secs = secs + 60; //초단위가 남았으므로 올림 처리해준다.
        }

        // Hours are not wrapped at 24. Tracing 3601: leftover is 1, secs becomes 3660, so hour 1
        // and min 1; 3600 stays at 1 h 0 m. A negative input leaves a leftover of 0 or less and is
        // not rounded.
        hour = secs / 3600;
        min = (secs / 60) % 60;
    }

    public static void SecondsToRemainTimeDayAndHoursAndMin(long secs, out long day, out long hour, out long min)
    {
        long leftover = secs % 60;

        //60초로 값 나누어 떨어지지 않고 남은값 있을경우 100분이 오면 100분0초로 온다. 용병터 1시간(3600초)에 UTCDate2Sec(DateTime.UtcNow) 값에 빼는 용도일경우에는 값이 딱 3600이 오지 않지만.
        //이럴경우에는 기존 1시간 단위에서 1분의 차이가 발생함. 100분0초가 온다면 60을 나누었을때 남은 분이 있으므로 이때는 101분으로 넘겨준다.
        if (leftover > 0)
        {
            //초단위가 남아있는경우 초단위로 나눈 나머지를 빼주어 60초 배수로 계산한다.
            secs = secs - leftover;
            secs = secs + 60; //초단위가 남았으므로 올림 처리해준다.
        }

        // Tracing 90001: the leftover 1 rounds secs up to 90060. That gives day 1, then 3660 left
        // in the day for hour 1, then 1501 total minutes % 60 for min 1.
        day = secs / 86400;
        hour = (secs % 86400) / 3600;
        min = (secs / 60) % 60;
    }

    public static void SecondsToRemainTimeMin(long secs, out long min)
    {
        long leftover = secs % 60;

        //60초로 값 나누어 떨어지지 않고 남은값 있을경우 100분이 오면 100분0초로 온다. 용병터 1시간(3600초)에 UTCDate2Sec(DateTime.UtcNow) 값에 빼는 용도일경우에는 값이 딱 3600이 오지 않지만.
        //이럴경우에는 기존 1분 단위에서 1초의 차이가 발생함. 100분0초가 온다면 60을 나누었을때 남은 초가 있으므로 이때는 101분으로 넘겨준다.
        if (leftover > 0)
        {
            //초단위가 남아있는경우 초단위로 나눈 나머지를 빼주어 60초 배수로 계산한다.
            secs = secs - leftover;
            secs = secs + 60; //초단위가 남았으므로 올림 처리해준다.
        }

        // Total minutes, not wrapped at 60: 3601 rounds up to 3660 and gives 61.
        min = secs / 60;
    }

    public static string SecondsToTimeString(long secs)
    {
        long hour = 0;
        long min = 0;
        long sec = 0;

        // Zero or negative input skips the split and prints 00:00:00. The {0:00} format pads to at
        // least two digits but does not cut, so 360000 s gives "100:00:00".
        if (secs > 0)
        {
            SecondsToHours(secs, out hour, out min, out sec);
        }

        return string.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);
    }

    public static string SecondsToTimeStringMinLimited(long secs)
    {
        long hour = 0;
        long min = 0;
        long sec = 0;

        if (secs > 0)
        {
            SecondsToHours(secs, out hour, out min, out sec);
        }

        // Hours are dropped, so 3725 s (1 h 2 m 5 s) shows "02:05".
        return string.Format("{0:00}:{1:00}", min, sec);
    }

    public static string SecondsToTimeStringHrAndMinOnly(long secs)
    {
        long hour = 0;
        long min = 0;
        long sec = 0;

        if (secs > 0)
        {
            // Uses the rounding-up splitter, so 59 s shows "00:01" and 3601 s shows "01:01".
            SecondsToRemainTimeHoursAndMin(secs, out hour, out min);
        }

        return string.Format("{0:00}:{1:00}", hour, min);
    }

    public static string SecondsToTimeStringDayHrAndMinOnly(long secs)
    {
        // TimeSpan keeps days apart and drops seconds without rounding: 90061 s gives "01:01:01",
        // meaning 1 day, 1 hour, 1 minute.
        TimeSpan ts = TimeSpan.FromSeconds(secs);
        string strTime = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Days, ts.Hours, ts.Minutes);
        return strTime;
    }

    public static string SecondsToRemainTimeStringHrAndMinOnly(long secs)
    {
        long day = 0;
        long hour = 0;
        long min = 0;

        if (secs > 0)
        {
            // Unlike the TimeSpan version above, leftover seconds round up: 90001 s also gives
            // "01:01:01".
            SecondsToRemainTimeDayAndHoursAndMin(secs, out day, out hour, out min);
        }

        return string.Format("{0:00}:{1:00}:{2:00}", day, hour, min);
    }

    /// <summary>
    /// Shows the kill count with a percentage rounded to one decimal. The base is spawned NPCs when
    /// the stage was cleared and all NPCs otherwise, so 7 of 9 gives "7 (77.8%)". The division is
    /// done in double, so a zero count gives an infinity or NaN value in the text rather than an
    /// exception.
    /// </summary>
    public static string NPCKillCountString(dfControl control, bool stageClear, uint npcKillCount, uint npcSpawnedCount, uint npcAllCount)
    {
        string str = null;

        if (stageClear)
        {
            str = B1StringHelper.StrBuilder
                .Append(npcKillCount)
                .Append(" (")
                .Append(Math.Round((double)npcKillCount / npcSpawnedCount * 100, 1))
                .Append("%)").ToString();
        }
        else
        {
            str = B1StringHelper.StrBuilder
                .Append(npcKillCount)
                .Append(" (")
                .Append(Math.Round((double)npcKillCount / npcAllCount * 100, 1))
                .Append("%)").ToString();
        }
        SetText(control, str);
        return str;
    }

    public static string TimeString(uint timeSec)
    {
        string timeResult = string.Empty;
        // Only minutes and seconds within the hour reach the text, so 3725 s gives "02:05"; each
        // part below 10 gets a leading "0".
        uint hour = timeSec / 3600;
        uint minute = (timeSec % 3600) / 60;
        uint second = (timeSec % 3600) % 60;

        B1StringHelper.StrBuilder.Append(minute).Append(":").Append(second);
        if (minute > 9)
        {
            if (second > 9)
            {
                timeResult = B1StringHelper.StrBuilder
                    .Append(minute)
                    .Append(":")
                    .Append(second).ToString();
            }
            else
            {
                timeResult = B1StringHelper.StrBuilder
                    .Append(minute)
                    .Append(":")
                    .Append("0")
                    .Append(second).ToString();
            }
        }
        else
        {
            if (second > 9)
            {
                timeResult = B1StringHelper.StrBuilder
                    .Append("0")
                    .Append(minute)
                    .Append(":")
                    .Append(second).ToString();
            }
            else
            {
                timeResult = B1StringHelper.StrBuilder
                    .Append("0")
                    .Append(minute)
                    .Append(":")
                    .Append("0")
                    .Append(second).ToString();
            }
        }

        return timeResult;
    }

    public static string TimeStringToMin(uint timeSec)
    {
        string timeResult = string.Empty;
        // hour here holds the total minutes (timeSec / 60) and is not padded, while seconds are
        // padded: 3725 gives "62:05".
        uint hour = timeSec / 60;
        uint second = (timeSec % 3600) % 60;

        B1StringHelper.StrBuilder.Append(hour).Append(":").Append(second);
        if (second > 9)
        {
            timeResult = B1StringHelper.StrBuilder
                .Append(hour)
                .Append(":")
                .Append(second).ToString();
        }
        else
        {
            timeResult = B1StringHelper.StrBuilder
                .Append(hour)
                .Append(":")
                .Append("0")
                .Append(second).ToString();
        }

        return timeResult;
    }

    /// <summary>
    /// Returns a one-character string holding a backslash; PriceString uses it as the prefix for
    /// the Currency tag.
    /// </summary>
    public static string LocalizedCurrency()
    {
        return "\\";
    }

    public static string HandleFormat(string str, params string[] SystemMessageID)
    {
        // Fills each "{value}" with the next argument in order, then runs the Korean particle
        // pass. For example, "{value}{을} 얻었다" with "검" becomes "검{을} 얻었다" and then "검을 얻었다".
        string strTemp = str;
        str = string.Empty;

        int msgIndex = 0;
        int formatIndex = strTemp.IndexOf("{value}");

        while (formatIndex > -1)
        {
            // When the arguments run out, or the array is null, the remaining placeholders stay in
            // the text as they are.
            if (SystemMessageID == null || SystemMessageID.Length <= msgIndex)
            {
                break;
            }

            // The cut falls right after the seven characters of "{value}", so the Replace below
            // only sees that one occurrence.
            int endIndex = formatIndex + 7;

            string subStr = strTemp.Substring(0, endIndex);
            strTemp = strTemp.Substring(endIndex, strTemp.Length - endIndex);
            str += subStr.Replace("{value}", SystemMessageID[msgIndex++]);

            formatIndex = strTemp.IndexOf("{value}");
        }

        str += strTemp;

        return LocalizedGrammar(str);
    }

    /// <summary>
    /// Particle resolution runs only when the current I2 Localization language equals
    /// B1PopupLanguage.Language_Korean; other languages get the text back unchanged.
    /// </summary>
    public static string LocalizedGrammar(string str)
    {
        if (LocalizationManager.CurrentLanguage.Equals(B1PopupLanguage.Language_Korean))
            return ProcessGrammar(str);
        else
            return str;
    }

    public static string ProcessGrammar(string str)
    {
        // Resolves markers such as "{을}" or "{를}" by checking whether the visible character before
        // the marker ends in a final consonant. Each pair lists the form used after a final
        // consonant first, and "{으}" becomes "으" or is removed. The text is consumed from the
        // front one marker at a time, and whatever is left is appended unchanged at the end.
        string strTemp = str;
        str = string.Empty;

        string[,] arrStr = {
                { "은", "는" },
                { "이", "가" },
                { "을", "를" },
                { "과", "와" },
                { "으", string.Empty}
            };

        int formatIndex = -1;

        while (true)
        {
            formatIndex = strTemp.IndexOf("}");

            if (formatIndex < 0)
            {
                break;
            }

            bool matched = false;

            for (int i = 0; i < 5; i++)
            {
                string pattern = arrStr[i, 0];
                string replace = arrStr[i, 1];

                int patternIndex = strTemp.IndexOf("{");

                // A "{" at index 0, or none at all, also ends the whole pass through the outer
                // check below, since no pair can match.
                if (patternIndex <= 0)
                {
                    //이 경우 버퍼에 단어가 없는 경우
                    break;
                }

                // currStr is the text between the first "{" and the first "}".
                string currStr = strTemp.Substring(patternIndex + 1, formatIndex - (patternIndex + 1));

                if (currStr.Equals(pattern) || currStr.Equals(replace))
                {
                    string strsub = strTemp.Substring(0, formatIndex + 1);
                    string buffer = strTemp.Substring(0, patternIndex);

                    // Bracket spans such as "[sprite icon_gold]" are cut from the text before the
                    // marker, one "[...]" per pass, so the particle choice sees the last visible
                    // character instead of a tag's "]".
                    int colorIndex = buffer.IndexOf("[");

                    while (colorIndex >= 0)
                    {
                        string tempStr = string.Empty;

                        if (colorIndex > 0)
                        {
                            tempStr = buffer.Substring(0, colorIndex);
                        }

                        int colorExitIndex = buffer.IndexOf("]");
                        if (colorExitIndex + 1 < buffer.Length)
                        {
                            tempStr = B1StringHelper.StrBuilder
                                .Append(tempStr)
                                .Append(buffer.Substring(colorExitIndex + 1, buffer.Length - (colorExitIndex + 1))).ToString();
                        }

                        buffer = tempStr;
                        colorIndex = buffer.IndexOf("[");

                    }

                    currStr = B1StringHelper.StrBuilder.Append("{").Append(currStr).Append("}").ToString();
                    // If only tags come before the marker, the first form of the pair is used.
                    if (buffer.Length == 0)
                    {
                        strsub = strsub.Replace(currStr, pattern);
                    }
                    else
                    {
                        // "사과{을}" ends in 과, which has no final consonant, so 를 is used. A
                        // non-Hangul last character, such as a digit, always counts as having
                        // none, so "100{을}" becomes "100를".
                        strsub = strsub.Replace(currStr, HasFinalConsonant(pattern, buffer[buffer.Length - 1]) ? pattern : replace);
                    }

                    // strsub holds everything up to and including this marker; the text after it
                    // becomes the new working string.
                    strTemp = strTemp.Substring(formatIndex + 1, strTemp.Length - (formatIndex + 1));

                    str += strsub;
                    matched = true;
                    break;
                }
            }

            // A first marker whose braces hold no known form ends the pass, leaving it and
            // everything after it untouched, even later valid markers.
            if (!matched)
            {
                break;
            }
        }

        str += strTemp;
        return str;
    }

    public static bool HasFinalConsonant(string c, char ch)
    {
        // Syllables in the Unicode Hangul block U+AC00–U+D7A3 are composed so that (code − 0xAC00)
        // % 28 is the trailing consonant index, with 0 meaning none. For the "으" pattern, index 8
        // is also treated as none. So "칼{으}로" becomes "칼로" (8828 % 28 = 8), while "검{으}로" gives
        // 128 % 28 = 16 and becomes "검으로".
        if (0xAC00 <= ch && ch <= 0xD7A3)
        {
            int unCode = ch - 0xAC00;

            if (c.Equals("으"))
            {
                return ((unCode % 28) != 0 && (unCode % 28) != 8);
            }
            else
            {
                return ((unCode % 28) != 0);
            }
        }
        return false;
    }

    /// <summary>
    /// SpecialOption을 value에 적용1
    /// </summary>
    public static float ApplySpecialOption(string key, float value, List<uint> soIDs)
    {
        // Collects every option whose key matches. Add and Subtract values are summed, Percent
        // values are summed as a fraction, and Subs replaces value outright, so the last Subs in
        // the list wins. The totals apply after the loop, so a replacement always comes before
        // add, subtract and scale wherever it sits in the list: value 100 with Add 10, Subtract 5
        // and Percent 0.2 gives 105 * 1.2 = 126. Other kinds are ignored.
        if (soIDs == null || soIDs.Count == 0)
        {
            return value;// anyway
        }
        //set the additive values
        float additive = 0;
        float percent = 0;
        float minus = 0;
        for (int i = 0; i < soIDs.Count; i++)
        {
            if (string.Equals(B1DataNodeHelper.GetSpecialOptionKey(soIDs[i]), key))
            {
                if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Add"))
                {
                    additive += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Percent"))
                {
                    percent += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Subs"))
                {
                    value = B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Subtract"))
                {
                    minus += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
            }
        }
        value += additive;
        value -= minus;
        // Percent here is a fraction, so 0.2 means +20%; the Type and Kind variants below instead
        // treat 20 as +20%.
        value += (value * percent);//percent of origin
        return value;
    }

    /// <summary>
    /// SpecialOption을 value에 적용2
    /// </summary>
    public static float ApplySpecialOptionTypeOnly(string type, string key, float value, List<uint> soIDs)
    {
        // Matches on both type and key. Percent is in whole percent (20 means +20%), and scaling
        // is skipped when the summed percent is zero or below, so negative percentages have no
        // effect here.
        if (soIDs == null || soIDs.Count == 0)
        {
            return value;// anyway
        }
        //set the additive values
        float additive = 0;
        float percent = 0;
        float minus = 0;
        for (int i = 0; i < soIDs.Count; i++)
        {
            if (string.Equals(B1DataNodeHelper.GetSpecialOptionType(soIDs[i]), type) && string.Equals(B1DataNodeHelper.GetSpecialOptionKey(soIDs[i]), key))
            {
                if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Add"))
                {
                    additive += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Percent"))
                {
                    percent += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Subs"))
                {
                    value = B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Subtract"))
                {
                    minus += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
            }
        }
        value += additive;
        value -= minus;
        if (percent > 0)
        {
            value += (value * (percent * 0.01f));//percent of origin
        }
        return value;
    }

    /// <summary>
    /// SpecialOption을 value에 적용3
    /// </summary>
    public static float ApplySpecialOptionKindOnly(string key, string kind, float value, List<uint> soIDs)
    {
        // Filters on key and one kind, so only the branch for that kind can add anything; kind
        // "Add" sums just the Add options. Percent is in whole percent and may be negative.
        if (soIDs == null || soIDs.Count == 0)
        {
            return value;// anyway
        }
        //set the additive values
        float additive = 0;
        float percent = 0;
        float minus = 0;
        for (int i = 0; i < soIDs.Count; i++)
        {
            if (string.Equals(B1DataNodeHelper.GetSpecialOptionKey(soIDs[i]), key) && string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), kind))
            {
                if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Add"))
                {
                    additive += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Percent"))
                {
                    percent += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Subs"))
                {
                    value = B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Subtract"))
                {
                    minus += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
            }
        }
        value += additive;
        value -= minus;
        value += (value * (percent * 0.01f));
        return value;
    }

    public static float ApplySpecialOption(string type, string kind, string key, float value, List<uint> soIDs)
    {
        // Reads Type, Key, Kind and Value straight from each option's data node. An option counts
        // only when all three strings match, so as in the KindOnly form, one kind contributes per
        // call.
        if (soIDs == null || soIDs.Count == 0)
        {
            return value;// anyway
        }
        //set the additive values
        float additive = 0;
        float percent = 0;
        float minus = 0;
        for (int i = 0; i < soIDs.Count; i++)
        {
            B1DataNode node = B1DataNodeHelper.GetSpecialOptionNode(soIDs[i]);
            if (string.Equals(B1DataNodeHelper.GetStringAttribute(node, "Type"), type) && string.Equals(B1DataNodeHelper.GetStringAttribute(node, "Key"), key) && string.Equals(B1DataNodeHelper.GetStringAttribute(node, "Kind"), kind))
            {
                string Kind = B1DataNodeHelper.GetStringAttribute(node, "Kind");
                if (string.Equals(Kind, "Add"))
                {
                    additive += B1DataNodeHelper.GetFloatAttribute(node, "Value");
                }
                else if (string.Equals(Kind, "Percent"))
                {
                    percent += B1DataNodeHelper.GetFloatAttribute(node, "Value");
                }
                else if (string.Equals(Kind, "Subs"))
                {
                    value = B1DataNodeHelper.GetFloatAttribute(node, "Value");
                }
                else if (string.Equals(Kind, "Subtract"))
                {
                    minus += B1DataNodeHelper.GetFloatAttribute(node, "Value");
                }
            }
        }
        value += additive;
        value -= minus;
        value += (value * (percent * 0.01f));//percent of origin
        return value;
    }

    public static float ApplySpecialOption(string key, float value, uint[] soIDs)
    {
        // Array form of the key-only overload, with the same fractional percent.
        if (soIDs == null || soIDs.Length == 0)
        {
            return value;// anyway
        }
        //set the additive values
        float additive = 0;
        float percent = 0;
        float minus = 0;
        for (int i = 0; i < soIDs.Length; i++)
        {
            if (string.Equals(B1DataNodeHelper.GetSpecialOptionKey(soIDs[i]), key))
            {
                if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Add"))
                {
                    additive += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Percent"))
                {
                    percent += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Subs"))
                {
                    value = B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Subtract"))
                {
                    minus += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
            }
        }
        value += additive;
        value -= minus;
        value += (value * percent);//percent of origin
        return value;
    }

    /// <summary>
    /// SpecialOption을 value에 적용2
    /// </summary>
    public static float ApplySpecialOptionTypeOnly(string type, string key, float value, uint[] soIDs)
    {
        // Array form of the type-and-key overload, including the skip of non-positive percent.
        if (soIDs == null || soIDs.Length == 0)
        {
            return value;// anyway
        }
        //set the additive values
        float additive = 0;
        float percent = 0;
        float minus = 0;
        for (int i = 0; i < soIDs.Length; i++)
        {
            if (string.Equals(B1DataNodeHelper.GetSpecialOptionType(soIDs[i]), type) && string.Equals(B1DataNodeHelper.GetSpecialOptionKey(soIDs[i]), key))
            {
                if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Add"))
                {
                    additive += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Percent"))
                {
                    percent += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Subs"))
                {
                    value = B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Subtract"))
                {
                    minus += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
            }
        }
        value += additive;
        value -= minus;
        if (percent > 0)
        {
            value += (value * (percent * 0.01f));//percent of origin
        }
        return value;
    }

    /// <summary>
    /// SpecialOption을 value에 적용3
    /// </summary>
    public static float ApplySpecialOptionKindOnly(string key, string kind, float value, uint[] soIDs)
    {
        // Array form of the key-and-kind overload, with percent in whole percent.
        if (soIDs == null || soIDs.Length == 0)
        {
            return value;// anyway
        }
        //set the additive values
        float additive = 0;
        float percent = 0;
        float minus = 0;
        for (int i = 0; i < soIDs.Length; i++)
        {
            if (string.Equals(B1DataNodeHelper.GetSpecialOptionKey(soIDs[i]), key) && string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), kind))
            {
                if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Add"))
                {
                    additive += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Percent"))
                {
                    percent += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Subs"))
                {
                    value = B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
                else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(soIDs[i]), "Subtract"))
                {
                    minus += B1DataNodeHelper.GetSpecialOptionValue(soIDs[i]);
                }
            }
        }
        value += additive;
        value -= minus;
        value += (value * (percent * 0.01f));
        return value;
    }

    public static float ApplySpecialOption(string type, string kind, string key, float value, uint[] soIDs)
    {
        // Array form of the node-attribute overload; all three strings must match.
        if (soIDs == null || soIDs.Length == 0)
        {
            return value;// anyway
        }
        //set the additive values
        float additive = 0;
        float percent = 0;
        float minus = 0;
        for (int i = 0; i < soIDs.Length; i++)
        {
            B1DataNode node = B1DataNodeHelper.GetSpecialOptionNode(soIDs[i]);
            if (string.Equals(B1DataNodeHelper.GetStringAttribute(node, "Type"), type) && string.Equals(B1DataNodeHelper.GetStringAttribute(node, "Key"), key) && string.Equals(B1DataNodeHelper.GetStringAttribute(node, "Kind"), kind))
            {
                string Kind = B1DataNodeHelper.GetStringAttribute(node, "Kind");
                if (string.Equals(Kind, "Add"))
                {
                    additive += B1DataNodeHelper.GetFloatAttribute(node, "Value");
                }
                else if (string.Equals(Kind, "Percent"))
                {
                    percent += B1DataNodeHelper.GetFloatAttribute(node, "Value");
                }
                else if (string.Equals(Kind, "Subs"))
                {
                    value = B1DataNodeHelper.GetFloatAttribute(node, "Value");
                }
                else if (string.Equals(Kind, "Subtract"))
                {
                    minus += B1DataNodeHelper.GetFloatAttribute(node, "Value");
                }
            }
        }
        value += additive;
        value -= minus;
        value += (value * (percent * 0.01f));//percent of origin
        return value;
    }

    /// <summary>
    /// Totals for one target: add is a flat bonus and percent is in whole percent.
    /// </summary>
    private struct addOption
    {
        public float add;
        public float percent;
    }

    public static Dictionary<uint, float> SpecialOptionTargetAtk(float Atk, uint[] SpecialOptionIDs)
    {
        // Builds an attack value for each target ID. Type "npcgroup" (compared lowercased) treats
        // the key as a group ID and applies to every member, while "target" treats the key as
        // "|"-separated IDs; other types are skipped. The result is (Atk + add) * (1 + percent /
        // 100), so Atk 100 with Add 20 and Percent 50 gives 180. A target reached only by other
        // kinds still gets an entry equal to Atk.
        Dictionary<uint, float> TargetOptionValue = new Dictionary<uint, float>();

        Dictionary<uint, addOption> targetOption = new Dictionary<uint, addOption>();

        for (int i = 0; i < SpecialOptionIDs.Length; i++)
        {
            string type = B1DataNodeHelper.GetSpecialOptionType(SpecialOptionIDs[i]).ToLower();
            if (string.Equals(type, "npcgroup"))
            {
                // uint.Parse throws when the key is not a number; a null or empty member list adds
                // nothing.
                uint[] memberIDs = B1DataNodeHelper.GetNpcGroupTemplateMemberIDs(uint.Parse(B1DataNodeHelper.GetSpecialOptionKey(SpecialOptionIDs[i])));
                if (memberIDs != null && memberIDs.Length > 0)
                {
                    for (int j = 0; j < memberIDs.Length; j++)
                    {
                        if (!targetOption.ContainsKey(memberIDs[j]))
                        {
                            targetOption.Add(memberIDs[j], new addOption());
                        }

                        // addOption is a struct, so the dictionary hands back a copy. A new value
                        // is built from this option plus the stored totals and written back.
                        addOption option = new addOption();
                        if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(SpecialOptionIDs[i]), "Add"))
                        {
                            option.add += B1DataNodeHelper.GetSpecialOptionValue(SpecialOptionIDs[i]);
                        }
                        else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(SpecialOptionIDs[i]), "Percent"))
                        {
                            option.percent += B1DataNodeHelper.GetSpecialOptionValue(SpecialOptionIDs[i]);
                        }

                        option.add += targetOption[memberIDs[j]].add;
                        option.percent += targetOption[memberIDs[j]].percent;

                        targetOption[memberIDs[j]] = option;
                    }
                }
            }
            else if (string.Equals(type, "target"))
            {
                string[] memberIDs = B1DataNodeHelper.GetSpecialOptionKey(SpecialOptionIDs[i]).Split('|');
                if (memberIDs != null && memberIDs.Length > 0)
                {
                    for (int j = 0; j < memberIDs.Length; j++)
                    {
                        // Each "|"-separated piece must parse as a uint, or uint.Parse throws.
                        uint ID = uint.Parse(memberIDs[j]);
                        if (!targetOption.ContainsKey(ID))
                        {
                            targetOption.Add(ID, new addOption());
                        }

                        addOption option = new addOption();
                        if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(SpecialOptionIDs[i]), "Add"))
                        {
                            option.add += B1DataNodeHelper.GetSpecialOptionValue(SpecialOptionIDs[i]);
                        }
                        else if (string.Equals(B1DataNodeHelper.GetSpecialOptionKind(SpecialOptionIDs[i]), "Percent"))
                        {
                            option.percent += B1DataNodeHelper.GetSpecialOptionValue(SpecialOptionIDs[i]);
                        }

                        option.add += targetOption[ID].add;
                        option.percent += targetOption[ID].percent;

                        targetOption[ID] = option;
                    }
                }
            }
        }

        foreach (var pair in targetOption)
        {
            float val = (Atk + pair.Value.add) * (1 + (pair.Value.percent * 0.01f));
            TargetOptionValue.Add(pair.Key, val);
        }

        return TargetOptionValue;
    }

    /// <summary>
    /// MidpointRounding.AwayFromZero moves halves outward: Round(2.5, 0) gives 3 and Round(-2.5, 0)
    /// gives -3, where Math.Round's default would give 2 and -2.
    /// </summary>
    public static Double Round(double value, int digits)
    {
        return Math.Round(value, digits, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// 방어력을 비율로 환산한다. 공격자 레벨과 방어력 무시 비율(armorIgrnorePercent)을 반영한다.
    /// </summary>
    public static float ArmorToRatio(float armor, int attackerLevel, float armorIgrnorePercent = 0)
    {
        // Lowers armor by the ignored percentage, then maps it to da / (da + attackerLevel * 60 +
        // 300). This stays below 1 for positive armor and a non-negative level. Armor 1000, level
        // 10 and 20% ignored give da 800 and 800 / 1700 ≈ 0.47.
        float da = armor - (armor * armorIgrnorePercent * 0.01f);
        float result = (da) / ((da) + (attackerLevel * 60 + 300));
        return result;
    }

    /// <summary>
    /// 방어력을 구간별 비율로 환산한다.
    /// [0 ~ 2000] : 40당 1
    /// [2000 ~ 4000] : 120당 1
    /// [4000 ~ 6000] : 240당 1
    /// [6000 ~ 8000] : 480당 1
    /// [8000 ~ ] : 960당 1
    /// 합계를 100으로 나누어 반환한다.
    /// </summary>
    public static float ArmorToRatio(float armor)
    {
        // Walks the bands from the top, converting the part above each threshold at that band's
        // rate and then capping currArmor at the threshold. For 5000: 1000/240 + 2000/120 +
        // 2000/40 ≈ 4.17 + 16.67 + 50 = 70.83, returned as 0.708. Zero or negative armor returns
        // 0.
        float result = 0;

        float currArmor = armor;

        if (currArmor > 8000)
        {
            result += (currArmor - 8000) / 960f;
            currArmor = 8000;
        }

        if (currArmor > 6000)
        {
            result += (currArmor - 6000) / 480f;
            currArmor = 6000;
        }

        if (currArmor > 4000)
        {
            result += (currArmor - 4000) / 240f;
            currArmor = 4000;
        }

        if (currArmor > 2000)
        {
            result += (currArmor - 2000) / 120f;
            currArmor = 2000;
        }

        if (currArmor > 0)
        {
            result += currArmor / 40f;
            currArmor = 0;
        }

        return result / 100f;
    }

    public static Color32 GetItemNameColor(int grade)
    {
        // Grades 1 to 5 map to their own color; any other grade, 0 included, falls back to
        // ItemColor1.
        switch (grade)
        {
            case 1:
                return B1GlobalStaticValue.ItemColor1;
            case 2:
                return B1GlobalStaticValue.ItemColor2;
            case 3:
                return B1GlobalStaticValue.ItemColor3;
            case 4:
                return B1GlobalStaticValue.ItemColor4;
            case 5:
                return B1GlobalStaticValue.ItemColor5;
            default:
                return B1GlobalStaticValue.ItemColor1;
        }
    }

    public static void SetItemName(dfLabel label, B1ItemData itemObject)
    {
        // A null item hides the label. Otherwise the name comes from the system message linked to
        // the item's table ID and the color from its rarity through GetItemNameColor. An enchant
        // level above 0 adds a "+N " prefix, so level 3 shows "+3 " before the name.
        if (itemObject == null)
        {
            label.IsVisible = false;
            return;
        }

        label.IsVisible = true;

        string itemName;
        int enchantLevel = itemObject.GetEnchantLevel();
        if (enchantLevel > 0)
        {
            itemName = B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetItemNameLinkID(itemObject.GetTableId()));
            itemName = B1StringHelper.StrBuilder
                .Append("+").Append(enchantLevel).Append(" ")
                .Append(itemName).ToString();
        }
        else
        {
            itemName = B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetItemNameLinkID(itemObject.GetTableId()));
        }
        label.Text = itemName;
        label.Color = GetItemNameColor(itemObject.GetRarity());
    }

    public static void SetItemName(dfLabel label, uint itemTableId)
    {
        // UInt32.MaxValue hides the label; any other ID shows its linked name in white.
        if (itemTableId == UInt32.MaxValue)
        {
            label.IsVisible = false;
            return;
        }

        label.IsVisible = true;
        label.Text = B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetItemNameLinkID(itemTableId));
        label.Color = Color.white;
    }

    //startTimeUtc시간뒤에서 compareTimeSec 시간 마지막 초까지 적용. 30초를 5초단위로 타임스탬프 했을때의 오픈시 타이머 시간 ex) 10초, 5초, 0초
    public static int GetRemainTimeSec(long currentTimeNowUTC, long startTimeUtc, int compareTimeSec)
    {
        // compareTimeSec is scaled by 10,000,000 per second to match the timestamp units. The int
        // is multiplied by a long literal, so the product is computed in long. The remainder is
        // truncated to whole seconds and then 1 is added, so 4.2 s left gives 5 and exactly 5 s
        // gives 6; zero or past the end gives 0.
        long endTimeUTC = startTimeUtc + (compareTimeSec * 10000000L);

        long remainTimeSec = 0;
        if (currentTimeNowUTC < startTimeUtc)
        {
            // Before the start, the remainder still runs to the end time, so the wait until start
            // is counted together with the window.
            remainTimeSec = endTimeUTC - currentTimeNowUTC;
        }
        else
        {
            remainTimeSec = endTimeUTC - currentTimeNowUTC;

            if (remainTimeSec < 0)
            {
                remainTimeSec = 0;
            }
        }

        int remainTime = 0;
        if (remainTimeSec > 0)
        {
            remainTime = (int)(remainTimeSec / 10000000L) + 1;
        }

        return remainTime;
    }

    /// <summary>
    /// Counts down to a given end timestamp with the same truncate-and-add-one rule; at or after
    /// the end it returns 0.
    /// </summary>
    public static int GetRemainTimeSec(long currentTimeNowUTC, long endTimeUtc)
    {
        long remainTimeSec = 0;
        if (currentTimeNowUTC < endTimeUtc)
        {
            remainTimeSec = endTimeUtc - currentTimeNowUTC;
        }

        int remainTime = 0;
        if (remainTimeSec > 0)
        {
            remainTime = (int)(remainTimeSec / 10000000L) + 1;
        }

        return remainTime;
    }

    public static long GetRemainTimeSec(long currentTimeNowUTC, long startTimeUtc, long compareTimeSec)
    {
        // Same math as the int overload, but the result stays a long, so a long window is not
        // narrowed to int.
        long endTimeUTC = startTimeUtc + (compareTimeSec * 10000000L);

        long remainTimeSec = 0;
        if (currentTimeNowUTC < startTimeUtc)
        {
            remainTimeSec = endTimeUTC - currentTimeNowUTC;
        }
        else
        {
            remainTimeSec = endTimeUTC - currentTimeNowUTC;

            if (remainTimeSec < 0)
            {
                remainTimeSec = 0;
            }
        }

        long remainTime = 0;
        if (remainTimeSec > 0)
        {
            remainTime = (remainTimeSec / 10000000L) + 1;
        }

        return remainTime;
    }
}
