/*
 * Checks the number and byte formatting helpers, the time helpers and the asset store on a bare
 * UserData, with no game running. NewPlayer stores a fresh UserData on the DataManager singleton,
 * so the asset tests that follow read and write through DataManager.
 */
using System;
using Server20;
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Theory]
    [InlineData(0L, false, "0")]
    [InlineData(1234567L, false, "1.23M")]
    [InlineData(99999L, false, "99,999")]
    [InlineData(100000L, false, "100K")]
    [InlineData(1999L, true, "1.99K")]
    [InlineData(4600L, true, "4.6K")]
    [InlineData(999L, true, "999")]
    [InlineData(-25600L, true, "-25.6K")]
    public void NumbersAreAbbreviatedRoundingDown(long value, bool isShort, string expected)
    {
        // Rounding is always down, never to the nearest: 1234567 shows 1.23M and 1999 in short
        // form shows 1.99K, not 2K; the long form keeps commas up to 99,999 and shortens only from
        // 100,000.
        Assert.Equal(expected, value.ToAbbFormat(isShort));
    }

    [Fact]
    public void NumbersAndBytesAreFormatted()
    {
        Assert.Equal("1,234,567", 1234567L.ToNumberFormat());
        Assert.Equal("512B", 512L.GetByteUnit());
        Assert.Equal("1.2KB", 1234L.GetByteUnit());
        Assert.Equal("12.5", 12.5f.ToDecimalPointFormat());
    }

    [Fact]
    public void TimesAddAndDiffInSeconds_AndRemainingTimeSplits()
    {
        string start = "2026-01-31 23:59:30";
        // 90061 seconds is 86400 + 3600 + 60 + 1, one each of day, hour, minute and second; added
        // to 23:59:30 it crosses two midnights and the month's end.
        string later = Util.GetAddTime(start, 90061);
        Assert.Equal("2026-02-02 01:00:31", later);
        Assert.Equal(90061, Util.GetDiffSec(later, start));
        RemainTimeInfo remain = Util.GetRemainTimeInfo(90061);
        Assert.Equal((1, 1, 1, 1), (remain.day, remain.hour, remain.min, remain.sec));
        // a negative count of seconds splits into all zeros
        RemainTimeInfo none = Util.GetRemainTimeInfo(-5);
        Assert.Equal((0, 0, 0, 0), (none.day, none.hour, none.min, none.sec));
    }

    static UserData NewPlayer()
    {
        // the player harness is reset before the UserData it backs is built anew
        UnityPlayer.Reset();
        SaveDataClass save = new SaveDataClass { _userSaveData = "{}", _userCharacterData = "", _userRuneInventoryData = "" };
        return Singleton<DataManager>.Instance.userData = new UserData(save);
    }

    [Fact]
    public void EachStoredAssetKeepsItsOwnAmount_AndEnoughIsChecked()
    {
        NewPlayer();
        DataManager data = Singleton<DataManager>.Instance;
        eAssetType[] stored = { eAssetType.Gold, eAssetType.Jewel, eAssetType.HonorPoint, eAssetType.RebirthPoint, eAssetType.Silver, eAssetType.ResetTicket };
        // each asset gets a different amount, 10 up to 60, so a read that picked another asset's
        // store would show
        for (int i = 0; i < stored.Length; i++) data.UpdateAsset(stored[i], 10 * (i + 1));
        for (int i = 0; i < stored.Length; i++) Assert.Equal(10 * (i + 1), data.GetAssetAmount(stored[i]));

        // the jewel was given 20 above, so 20 is enough and 21 is not
        Assert.True(data.IsEnoughAsset(eAssetType.Jewel, 20));
        Assert.False(data.IsEnoughAsset(eAssetType.Jewel, 21));
        data.UpdateAsset(eAssetType.Jewel, -20);
        Assert.Equal(0, data.GetAssetAmount(eAssetType.Jewel));
    }

    [Fact]
    public void TicketsNeverPassTheirMaximum()
    {
        UserData player = NewPlayer();
        // 100 tickets are offered, and the count stops at the save data's maximum for that ticket
        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.PvPTicket, 100);
        Assert.Equal(player.userSaveData.GetMaxTicketCount(eAssetType.PvPTicket), player.GetAssetAmount(eAssetType.PvPTicket));
    }
}
