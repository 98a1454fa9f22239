using System.Collections.Generic;
using Xunit;

public class UGCMapTests
{
    // 12 card slots of the header: id and level, 8 bits each.
    static void AppendHeader(List<int> _bits, int _mapId, int _mapLevel, int _cardId, int _cardLevel)
    {
        UGCDataParser.AppendBits(_bits, (uint)_mapId, 4);
        UGCDataParser.AppendBits(_bits, (uint)_mapLevel, 8);
        UGCDataParser.AppendBits(_bits, (uint)_cardId, 8);
        UGCDataParser.AppendBits(_bits, (uint)_cardLevel, 8);
        _bits.AddRange(new int[11 * 16]);
    }

    [Fact]
    public void AnOpponentsDefenderFormReadsItsCardsTrapsAndStationedHeroInWireOrder()
    {
        List<int> bits = new List<int>();
        AppendHeader(bits, 3, 2, 5, 4);
        // one trap of class 1 at level 2 on row 2, column 3
        UGCDataParser.AppendBits(bits, 1, 8);
        UGCDataParser.AppendBits(bits, 2, 16);
        UGCDataParser.AppendBits(bits, 3, 16);
        UGCDataParser.AppendBits(bits, 1, 8);
        UGCDataParser.AppendBits(bits, 2, 8);
        // one hero 7 on the same tile: position, id, star, level, six skill levels, then 5000 max hp
        UGCDataParser.AppendBits(bits, 1, 8);
        UGCDataParser.AppendBits(bits, 2, 16);
        UGCDataParser.AppendBits(bits, 3, 16);
        UGCDataParser.AppendBits(bits, 7, 16);
        UGCDataParser.AppendBits(bits, 4, 16);
        UGCDataParser.AppendBits(bits, 30, 8);
        bits.AddRange(new int[48]);
        UGCDataParser.AppendBits(bits, 5000, 24);
        // the rest of the hero's 724 bits
        bits.AddRange(new int[580]);

        // The form travels as a string and is read back bit by bit.
        OppoDefenderForm form = new OppoDefenderForm();
        form.Init(UGCDataParser.StringToBits(UGCDataParser.BitsToString(bits)));

        Assert.Equal(3, form.mHeaderInfo.MapId);
        Assert.Equal(2, form.mHeaderInfo.MapLevel);
        Assert.Equal(5, form.mHeaderInfo.MobCardId1);
        Assert.Equal(4, form.mHeaderInfo.MobCardLevel1);
        Assert.Equal(0, form.mHeaderInfo.MobCardId2);
        OppoDefenderForm.UnitInfo unit = Assert.Single(form.mUnitInfoList);
        Assert.Equal(new[] { 2, 3, 1, 2 }, new[] { unit.mX, unit.mZ, unit.mUnitId, unit.mUnitLevel });
        OppoDefenderForm.HeroInfo hero = Assert.Single(form.mHeroInfoList);
        Assert.Equal(new[] { 2, 3, 7, 30, 5000 }, new[] { hero.mX, hero.mZ, hero.mHeroId, hero.mLevel, hero.mHpMax });
    }

    [Fact]
    public void AFieldTakesItsBitsHighFirstAndAShortListGivesWhatIsLeft()
    {
        List<int> bits = new List<int> { 1, 0, 1, 1, 0 };
        Assert.Equal(5u, UGCDataParser.CovertBits(bits, 3));
        Assert.Equal(new List<int> { 1, 0 }, bits);
        Assert.Equal(2u, UGCDataParser.CovertBits(bits, 8));
        Assert.Empty(bits);
    }
}
