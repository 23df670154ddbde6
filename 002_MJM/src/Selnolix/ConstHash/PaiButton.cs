/*
 * Holds named int constants in eight static classes: PaiButton, ResignButton, ResultAnime,
 * ResultWindow, SevenChallenge, SideUI, SideWindow and TehaiOpen. There are no methods or state,
 * so code reads a value as Class.Member and compares it with other ints. Every literal already
 * lies within int range, so unchecked changes none of them. Because they are const, each value is
 * copied into the using code when it is built, and an edited value needs that code rebuilt.
 * Several members share a value within and across classes, so an int cannot always be mapped back
 * to one name.
 */
using UnityEngine;

namespace Selnolix.ConstHash
{
public static class PaiButton
{
    /// <summary>
    /// TehaiOff and TehaiOn differ from StateTehaiOff and StateTehaiOn; the State prefix gives a
    /// separate number, so the two pairs are not interchangeable in a comparison.
    /// </summary>
    public const int TehaiOff = unchecked(-2018776859);
    public const int TehaiOn = unchecked(-1560621085);
    /// <summary>
    /// Tumo1 through Tumo6 follow no arithmetic step (Tumo1 is -1528503911, Tumo2 is 1038987299),
    /// so Tumo1 + 1 is not Tumo2, and the nth member can only be reached through an explicit
    /// mapping written by the caller.
    /// </summary>
    public const int Tumo1 = unchecked(-1528503911);
    public const int Tumo2 = unchecked(1038987299);
    public const int Tumo3 = unchecked(1256882357);
    public const int Tumo4 = unchecked(-728885994);
    public const int Tumo5 = unchecked(-1551293056);
    public const int Tumo6 = unchecked(687369505);
    /// <summary>
    /// Tap1 to Tap3 form a three-member series, with TapEtc as a separate value; there is no Tap4.
    /// </summary>
    public const int Tap1 = unchecked(1390386994);
    public const int Tap2 = unchecked(-875114872);
    public const int Tap3 = unchecked(-1127088610);
    public const int Swipe = unchecked(446219949);
    public const int TapEtc = unchecked(644632);
    /// <summary>
    /// GameEnd and StateGameEnd hold different numbers, the same split as between TehaiOff and
    /// StateTehaiOff.
    /// </summary>
    public const int GameEnd = unchecked(1975668984);
    public const int ZoomOn = unchecked(-116078051);
    public const int ZoomOff = unchecked(-571090437);
    public const int StateTehaiOff = unchecked(-1045316593);
    public const int StateTehaiOn = unchecked(-787456948);
    public const int StateGameEnd = unchecked(921452893);
    public const int NaviReachOn = unchecked(1729890542);
    public const int NaviReachOff = unchecked(-102796641);
    /// <summary>
    /// TehaiOffState repeats the value of StateTehaiOff, -1045316593. An equality test against one
    /// also matches the other, and a C# switch cannot carry both as case labels, because duplicate
    /// constant labels do not compile.
    /// </summary>
    public const int TehaiOffState = unchecked(-1045316593);
    public const int ShineOut = unchecked(2100644650);
    public const int ShineExit = unchecked(-962217698);
    public const int TumoEfShineOut = unchecked(1626983865);
    /// <summary>
    /// DoraOn is unrelated by value to SideUI.DoraOpen and SideWindow.DraOpen, so the class name
    /// must be kept when choosing a dora value.
    /// </summary>
    public const int DoraOn = unchecked(1283285274);
}

/// <summary>
/// ResignButton.Out is -2119750791. The Out of ResultWindow, SevenChallenge and TehaiOpen all hold
/// -1175818855, so Out must always be read with its class name.
/// </summary>
public static class ResignButton
{
    public const int Yes = unchecked(1303016265);
    public const int No = unchecked(-231863107);
    public const int PressYes = unchecked(1725516914);
    public const int PressNo = unchecked(894149895);
    public const int Wait = unchecked(-572773157);
    /// <summary>
    /// Each member of ResignButton holds its own number: Push and ButtonPush differ, as do Wait and
    /// ButtonWait, and Yes and PressYes.
    /// </summary>
    public const int PressOn = unchecked(1532470480);
    public const int PressOff = unchecked(948053144);
    public const int Push = unchecked(-16205478);
    public const int ButtonWait = unchecked(1048620325);
    public const int Out = unchecked(-2119750791);
    public const int ButtonPush = unchecked(-67178759);
}

/// <summary>
/// Seven result patterns (Normal, NormalChallenge, NormalBonus, Challenge, Bonus, ChallengeBonus,
/// ChallengeBonusLast) are followed by yaku and yakuman members whose names combine those patterns,
/// each with its own value.
/// </summary>
public static class ResultAnime
{
    public const int Normal = unchecked(640249298);
    public const int NormalChallenge = unchecked(-1355330237);
    public const int NormalBonus = unchecked(-1872581166);
    public const int Challenge = unchecked(1442319346);
    public const int Bonus = unchecked(1582911614);
    public const int ChallengeBonus = unchecked(-944283845);
    public const int ChallengeBonusLast = unchecked(78086111);
    public const int YakuOk = unchecked(764254146);
    public const int YakuExit = unchecked(1156846815);
    /// <summary>
    /// The ResultYaku_ names do not follow one spelling pattern. ResultYaku_NormalBonusOn1 has no
    /// underscore before On1, while ResultYaku_Bonus_On1 and the ResultYakuman_ members do, so each
    /// name must be written exactly as declared.
    /// </summary>
    public const int ResultYaku_NormalOn1 = unchecked(-188446151);
    public const int ResultYaku_NormalChallengeOn1 = unchecked(1685450886);
    public const int ResultYaku_NormalBonusOn1 = unchecked(1475684852);
    public const int ResultYaku_ChallengeOn1 = unchecked(-1080247377);
    public const int ResultYaku_ChallengeBonusOn1 = unchecked(805735750);
    public const int ResultYakuman_NormalBonus_On1 = unchecked(-775908737);
    public const int ResultYakuman_ChallengeBonus_On1 = unchecked(-352611227);
    public const int ResultYakuman_Bonus_On1 = unchecked(392171411);
    /// <summary>
    /// ResultYaku_ChallengeBonusLastOn1 and ResultYaku_ChallengeBonusLastOn2 are declared apart,
    /// and they are the only pair in this group with an On2 member.
    /// </summary>
    public const int ResultYaku_ChallengeBonusLastOn1 = unchecked(-773595328);
    public const int ResultYaku_Bonus_On1 = unchecked(-1514824500);
    public const int KeizokuChallenge08Lp = unchecked(1313929563);
    public const int KeizokuOk = unchecked(-1632841467);
    public const int ResultYaku_ChallengeBonusLastOn2 = unchecked(1223331578);
}

/// <summary>
/// In and StateIn both hold 1609338446, the same number as SevenChallenge.In, TehaiOpen.In and
/// TehaiOpen.StateInLoop, so an int equal to 1609338446 cannot tell these apart.
/// </summary>
public static class ResultWindow
{
    public const int In = unchecked(1609338446);
    /// <summary>
    /// Out is -1175818855, shared with SevenChallenge.Out, SevenChallenge.StateModeIn,
    /// SideWindow.MissionOut, TehaiOpen.Out and TehaiOpen.StateOut.
    /// </summary>
    public const int Out = unchecked(-1175818855);
    /// <summary>
    /// ResultWindow.UraDraOpen (777416185) and SideWindow.UraDraOpen (922188195) differ despite the
    /// shared name.
    /// </summary>
    public const int UraDraOpen = unchecked(777416185);
    public const int ChallengeIn = unchecked(2021127128);
    public const int ChallengeEnd = unchecked(431464125);
    public const int BonusIn = unchecked(-1987985544);
    public const int MahorinBonusIn = unchecked(-1963827769);
    public const int StateNormal = unchecked(-209156308);
    public const int StateSpecial = unchecked(1287689833);
    /// <summary>
    /// The ura-dora states come in Normal and Special forms, matching StateNormal and StateSpecial,
    /// and each of the four has its own number.
    /// </summary>
    public const int StateUraDoraOpenNormal = unchecked(877585584);
    public const int StateUraDoraOpenSpecial = unchecked(-434180376);
    /// <summary>
    /// StateEnd holds 1654332999, the same number as TehaiOpen.StateOffLoop.
    /// </summary>
    public const int StateEnd = unchecked(1654332999);
    public const int StateIn = unchecked(1609338446);
    public const int StateBonus = unchecked(1067692547);
    /// <summary>
    /// StateMahorinNormal, StateMahorinBonus and StateTelopMahorinBonusIn are separate values from
    /// MahorinBonusIn above.
    /// </summary>
    public const int StateMahorinNormal = unchecked(334482296);
    public const int StateMahorinBonus = unchecked(-1398285763);
    public const int StateTelopMahorinBonusIn = unchecked(1058785014);
}

/// <summary>
/// The largest group. It holds the shared In and Out values, HP members, background changes, and
/// per-name series for Daikoku, Juroujin, Benten, Hotei, Ebis, Bishamon and Fukurokuju; several of
/// its members repeat numbers used in TehaiOpen.
/// </summary>
public static class SevenChallenge
{
    public const int In = unchecked(1609338446);
    public const int Out = unchecked(-1175818855);
    /// <summary>
    /// OK and NG equal TehaiOpen.Ok and TehaiOpen.Ng (2044517703 and 1769054253), though the names
    /// are cased differently.
    /// </summary>
    public const int OK = unchecked(2044517703);
    public const int NG = unchecked(1769054253);
    public const int HpIn = unchecked(2106236465);
    public const int Hp = unchecked(-1124564372);
    public const int HpOk = unchecked(1538968888);
    public const int Next = unchecked(70193212);
    public const int HpNg = unchecked(1259843666);
    /// <summary>
    /// StateModeIn repeats Out's value, -1175818855. Within this class the two cannot both be case
    /// labels of one switch, and a check for either one accepts both.
    /// </summary>
    public const int StateModeIn = unchecked(-1175818855);
    /// <summary>
    /// BgChange1 to BgChange3 are the only numbered background members. BgChangeCount is its own
    /// value (-1862683845), not the number 3.
    /// </summary>
    public const int BgChange1 = unchecked(896655411);
    public const int BgChange2 = unchecked(-1401376375);
    public const int BgChange3 = unchecked(-612400865);
    public const int StateChangeIn = unchecked(-83859379);
    public const int StateChangeOut = unchecked(541577413);
    public const int BgChangeCount = unchecked(-1862683845);
    public const int Daikoku_tlp = unchecked(895303640);
    public const int Daikoku_chara_in = unchecked(438908099);
    public const int Daikoku_in_lp = unchecked(390610373);
    public const int Daikoku_hp_in_lp = unchecked(-157327538);
    public const int Daikoku_omote_rihai = unchecked(-512706021);
    public const int Daikoku_ng_lp = unchecked(1188007853);
    /// <summary>
    /// Daikoku_aori1 to Daikoku_aori14 put no underscore before the number, while the Bishamon
    /// series below writes Bishamon_aori_1; the two series have unrelated values.
    /// </summary>
    public const int Daikoku_aori1 = unchecked(-878851343);
    public const int Daikoku_aori2 = unchecked(1385470795);
    public const int Daikoku_aori3 = unchecked(630434781);
    public const int Daikoku_aori4 = unchecked(-1141424514);
    public const int Daikoku_aori5 = unchecked(-856682776);
    public const int Daikoku_aori6 = unchecked(1442406226);
    public const int Daikoku_aori7 = unchecked(587100100);
    public const int Daikoku_aori8 = unchecked(-1304333739);
    public const int Daikoku_aori9 = unchecked(-985251133);
    public const int Daikoku_aori10 = unchecked(1051361377);
    public const int Daikoku_aori11 = unchecked(1236119799);
    public const int Daikoku_aori12 = unchecked(-794500787);
    public const int Daikoku_aori13 = unchecked(-1482436133);
    public const int Daikoku_aori14 = unchecked(969360504);
    public const int Juroujin_in_lp = unchecked(1060814185);
    public const int Juroujin_hp_in_lp = unchecked(1993030854);
    public const int Juroujin_chg_lp = unchecked(934265058);
    public const int Juroujin_omote_rihai = unchecked(553124611);
    public const int Juroujin_tlp = unchecked(-76992149);
    public const int Benten_in_lp = unchecked(-1455013727);
    public const int Benten_hai_in_lp = unchecked(-1410090380);
    public const int BentenPai_lp = unchecked(2003532653);
    public const int Benten_omote_rihai = unchecked(1644026148);
    /// <summary>
    /// Benten_hai_in_1 to Benten_hai_in_8 form an eight-member series starting at 1.
    /// </summary>
    public const int Benten_hai_in_1 = unchecked(-1227932996);
    public const int Benten_hai_in_2 = unchecked(801532678);
    public const int Benten_hai_in_3 = unchecked(1489066896);
    public const int Benten_hai_in_4 = unchecked(-962212301);
    public const int Benten_hai_in_5 = unchecked(-1314718043);
    public const int Benten_hai_in_6 = unchecked(682340127);
    public const int Benten_hai_in_7 = unchecked(1605148553);
    public const int Benten_hai_in_8 = unchecked(-820805096);
    public const int Benten_tlp = unchecked(1869223818);
    public const int Hotei_lp = unchecked(-246436822);
    /// <summary>
    /// Hp0 to Hp3 start at 0, while InHp1 to InHp3 below start at 1 and have no InHp0; InHpEtc
    /// stands beside them as a separate value.
    /// </summary>
    public const int Hp0 = unchecked(-1335686448);
    public const int Hp1 = unchecked(-949732794);
    public const int Hp2 = unchecked(1584229372);
    public const int Hp3 = unchecked(694836074);
    public const int Hotei_in_lp = unchecked(-930421428);
    public const int InHp1 = unchecked(326159037);
    public const int InHp2 = unchecked(-1971741945);
    public const int InHp3 = unchecked(-42030191);
    /// <summary>
    /// InHpEtc equals TehaiOpen.InHpEtc, 1507524433.
    /// </summary>
    public const int InHpEtc = unchecked(1507524433);
    public const int HoteiPai_lp = unchecked(-1777794015);
    public const int Hotei_omote_rihai = unchecked(511096544);
    public const int Hotei_tlp = unchecked(-919152536);
    public const int Ebis_lp = unchecked(1690570362);
    public const int Ebis_hp_lp = unchecked(1797719258);
    public const int Ebis_in_lp = unchecked(-230368156);
    public const int Ebis_hp_in_lp = unchecked(1626793594);
    public const int EbisPai_lp = unchecked(1522029614);
    public const int Ebis_omote_rihai = unchecked(-1912268255);
    public const int Ebis_wave_in = unchecked(488847977);
    public const int Ebis_tlp = unchecked(343909076);
    /// <summary>
    /// Ebis_ok_out_1 to Ebis_ok_out_14 are numbered from 1, whereas Ebis_sao_in_0 to Ebis_sao_in_13
    /// are numbered from 0. Both series have fourteen members, so the same position maps to
    /// different suffixes: the last of each is Ebis_ok_out_14 and Ebis_sao_in_13, and a zero-based
    /// index i names Ebis_sao_in_i but Ebis_ok_out_(i+1).
    /// </summary>
    public const int Ebis_ok_out_1 = unchecked(1249160037);
    public const int Ebis_ok_out_2 = unchecked(1030986739);
    public const int Ebis_ok_out_3 = unchecked(-1535456695);
    public const int Ebis_ok_out_4 = unchecked(-746718497);
    public const int Ebis_ok_out_5 = unchecked(1293512572);
    public const int Ebis_ok_out_6 = unchecked(975069162);
    public const int Ebis_ok_out_7 = unchecked(-1558770096);
    public const int Ebis_ok_out_8 = unchecked(-737132858);
    public const int Ebis_ok_out_9 = unchecked(1152328535);
    public const int Ebis_ok_out_10 = unchecked(866653121);
    public const int Ebis_ok_out_11 = unchecked(1399822884);
    public const int Ebis_ok_out_12 = unchecked(610839218);
    public const int Ebis_ok_out_13 = unchecked(-1117652216);
    public const int Ebis_ok_out_14 = unchecked(-899232866);
    public const int Ebis_sao_in_0 = unchecked(-91643769);
    public const int Ebis_sao_in_1 = unchecked(-1920036847);
    public const int Ebis_sao_in_2 = unchecked(344441259);
    public const int Ebis_sao_in_3 = unchecked(1669394749);
    public const int Ebis_sao_in_4 = unchecked(-35363682);
    public const int Ebis_sao_in_5 = unchecked(-1964813304);
    public const int Ebis_sao_in_6 = unchecked(334103986);
    public const int Ebis_sao_in_7 = unchecked(1693267236);
    public const int Ebis_sao_in_8 = unchecked(-195942219);
    public const int Ebis_sao_in_9 = unchecked(-2091575261);
    public const int Ebis_sao_in_10 = unchecked(-476933690);
    public const int Ebis_sao_in_11 = unchecked(-1802133168);
    public const int Ebis_sao_in_12 = unchecked(228389098);
    public const int Ebis_sao_in_13 = unchecked(2057027708);
    public const int Bishamon_lp = unchecked(-1125057310);
    public const int Bishamon_in_lp = unchecked(1414761837);
    public const int Bishamon_hp_in_lp = unchecked(1451489085);
    public const int BishamonPai_lp = unchecked(-744470930);
    public const int Bishamon_omote_rihai = unchecked(-128957533);
    public const int Bishamon_tlp = unchecked(1044327314);
    /// <summary>
    /// ChangeOK and ChangeNG equal TehaiOpen.Change_Ok and TehaiOpen.Change_Ng (-405196317 and
    /// -143373175).
    /// </summary>
    public const int ChangeOK = unchecked(-405196317);
    public const int ChangeNG = unchecked(-143373175);
    /// <summary>
    /// Bishamon_aori_1 to Bishamon_aori_14 have the same count as Daikoku_aori1 to 14 and
    /// TehaiOpen.Aori1 to 14 but share none of their values.
    /// </summary>
    public const int Bishamon_aori_1 = unchecked(998381005);
    public const int Bishamon_aori_2 = unchecked(-1567931273);
    public const int Bishamon_aori_3 = unchecked(-712215327);
    public const int Bishamon_aori_4 = unchecked(1273553218);
    public const int Bishamon_aori_5 = unchecked(1022349780);
    public const int Bishamon_aori_6 = unchecked(-1511620498);
    public const int Bishamon_aori_7 = unchecked(-756961032);
    public const int Bishamon_aori_8 = unchecked(1113501033);
    public const int Bishamon_aori_9 = unchecked(895065599);
    public const int Bishamon_aori_10 = unchecked(288744249);
    public const int Bishamon_aori_11 = unchecked(1714607023);
    public const int Bishamon_aori_12 = unchecked(-12877291);
    public const int Bishamon_aori_13 = unchecked(-2009288061);
    public const int Bishamon_aori_14 = unchecked(-2072744608);
    public const int Fukurokuju_lp = unchecked(161106022);
    public const int Fukurokuju_in_lp = unchecked(-1048794146);
    /// <summary>
    /// fukurokuju_hp_in_lp begins in lower case, unlike the other Fukurokuju members; C# names are
    /// case-sensitive, so Fukurokuju_hp_in_lp does not exist.
    /// </summary>
    public const int fukurokuju_hp_in_lp = unchecked(-2016048847);
    public const int FukurokujuPai_lp = unchecked(1839389340);
    public const int Fukurokuju_omote_rihai = unchecked(-1419914737);
    public const int Fukurokuju_tlp = unchecked(-1623085294);
    /// <summary>
    /// HpIn1 to HpIn3 are separate from HpIn, and HpHai0 to HpHai3 below are numbered from 0.
    /// </summary>
    public const int HpIn1 = unchecked(-763402989);
    public const int HpIn2 = unchecked(1266037929);
    public const int HpIn3 = unchecked(1014039615);
    public const int HpHai0 = unchecked(28844828);
    public const int HpHai1 = unchecked(1992233866);
    public const int HpHai2 = unchecked(-273268176);
    public const int HpHai3 = unchecked(-1733201242);
    /// <summary>
    /// Fukuro_nm_in, Fukuro_sp_in and Fukuro_pr_in each run from 0 to 3, four members per series.
    /// </summary>
    public const int Fukuro_nm_in_0 = unchecked(1471594084);
    public const int Fukuro_nm_in_1 = unchecked(1450497107);
    public const int Fukuro_nm_in_2 = unchecked(1412590090);
    public const int Fukuro_nm_in_3 = unchecked(1441792061);
    public const int Fukuro_sp_in_0 = unchecked(1888418834);
    public const int Fukuro_sp_in_1 = unchecked(1900844581);
    public const int Fukuro_sp_in_2 = unchecked(1930045564);
    public const int Fukuro_sp_in_3 = unchecked(1925726795);
    public const int Fukuro_pr_in_0 = unchecked(-1931813412);
    public const int Fukuro_pr_in_1 = unchecked(-1927759893);
    public const int Fukuro_pr_in_2 = unchecked(-1889662542);
    public const int HpOut = unchecked(2037540644);
    public const int HpBgOut = unchecked(-1013673553);
    /// <summary>
    /// Fukuro_pr_in_3 completes the Fukuro_pr_in series even though it is declared after HpOut and
    /// HpBgOut; the order of const declarations has no effect on any value.
    /// </summary>
    public const int Fukuro_pr_in_3 = unchecked(-1902353531);
}

/// <summary>
/// Exit, shanten, reach and dora members, followed by Challenge1ren to Challenge7ren and Bonus1ren
/// to Bonus5ren.
/// </summary>
public static class SideUI
{
    public const int ExitWait = unchecked(82405110);
    public const int ExitPressOn = unchecked(937890326);
    public const int ExitPressOff = unchecked(1256846251);
    public const int ExitPush = unchecked(641594231);
    public const int SyantenWait = unchecked(-1803889713);
    public const int ReachIn = unchecked(833330578);
    /// <summary>
    /// The reach members come as Off and On sets of Wait, Push and Press, six distinct values, with
    /// ReachIn, ReachFix and ReachFix2 beside them.
    /// </summary>
    public const int ReachOffWait = unchecked(1423427930);
    public const int ReachOffPush = unchecked(1979931867);
    public const int ReachOffPress = unchecked(640936938);
    public const int ReachOnWait = unchecked(-181753774);
    public const int ReachOnPush = unchecked(-671203885);
    public const int ReachOnPress = unchecked(675913401);
    public const int ReachFix = unchecked(-688808308);
    public const int ReachFix2 = unchecked(-32669544);
    /// <summary>
    /// Omote and Ura dora each have Open and Close members, and DoraOpen, DoraClose and DoraExit
    /// are further separate values.
    /// </summary>
    public const int DoraOmoteClose = unchecked(1722606352);
    public const int DoraOmoteOpen = unchecked(1672596326);
    public const int DoraUraClose = unchecked(-2092740130);
    public const int DoraUraOpen = unchecked(1505560747);
    public const int DoraClose = unchecked(-1073631086);
    public const int DoraOpen = unchecked(1924476611);
    public const int DoraExit = unchecked(1120676201);
    public const int SyantenUp = unchecked(-723733020);
    /// <summary>
    /// The Challenge members stop at 7ren and the Bonus members at 5ren; there is no Challenge8ren
    /// or Bonus6ren, so a count above 7 or 5 has no matching member.
    /// </summary>
    public const int Challenge1ren = unchecked(1803079768);
    public const int Challenge2ren = unchecked(2043510710);
    public const int Challenge3ren = unchecked(-1049552685);
    public const int Challenge4ren = unchecked(1554391146);
    public const int Challenge5ren = unchecked(-468039921);
    public const int Challenge6ren = unchecked(-156243743);
    public const int Challenge7ren = unchecked(1309904772);
    public const int Bonus1ren = unchecked(-1932505942);
    public const int Bonus2ren = unchecked(-1637489852);
    public const int Bonus3ren = unchecked(651789345);
    public const int Bonus4ren = unchecked(-1156662120);
    public const int Bonus5ren = unchecked(62053373);
}

/// <summary>
/// Has no MissionIn_1. MissionIn_2 and MissionIn_3 equal TehaiOpen.In01 and TehaiOpen.In02, and
/// MissionOut is the shared Out value, -1175818855.
/// </summary>
public static class SideWindow
{
    /// <summary>
    /// DraOpen equals TehaiOpen.Open, -1536130140.
    /// </summary>
    public const int DraOpen = unchecked(-1536130140);
    public const int DraClose = unchecked(318865860);
    public const int UraDraOpen = unchecked(922188195);
    public const int MissionIn_2 = unchecked(1619082581);
    public const int MissionIn_3 = unchecked(-108499729);
    public const int MissionOut = unchecked(-1175818855);
    public const int KadaiMakimonoIn = unchecked(-106239079);
    /// <summary>
    /// DoraOpenLoop is a separate value from DraOpen.
    /// </summary>
    public const int DoraOpenLoop = unchecked(1798529207);
}

/// <summary>
/// Many members repeat a value found elsewhere in this file: In, StateInLoop, Out, StateOut, Open,
/// Ok, Ng, Change_Ok, Change_Ng, InHpEtc, In01, In02 and StateOffLoop.
/// </summary>
public static class TehaiOpen
{
    public const int In = unchecked(1609338446);
    public const int In01 = unchecked(1619082581);
    public const int In02 = unchecked(-108499729);
    /// <summary>
    /// In01 to In05 and In2g are distinct from In, so a check for In alone does not match them.
    /// In01 and In02 match SideWindow.MissionIn_2 and MissionIn_3.
    /// </summary>
    public const int In03 = unchecked(-1903207303);
    public const int In04 = unchecked(283888090);
    public const int In05 = unchecked(1743583564);
    public const int In2g = unchecked(-1947320812);
    public const int Out = unchecked(-1175818855);
    public const int StateOnLoop = unchecked(-1079983097);
    public const int StateOffLoop = unchecked(1654332999);
    public const int StateBonusInLoop = unchecked(1932311658);
    /// <summary>
    /// StateOut equals Out, and StateInLoop equals In, so each pair acts as one value in
    /// comparisons.
    /// </summary>
    public const int StateOut = unchecked(-1175818855);
    public const int StateWaitIn = unchecked(2124495599);
    public const int StateWaitOut = unchecked(404403027);
    public const int StateMahorinIn = unchecked(477699595);
    public const int StateMahorinOut = unchecked(-1088467690);
    public const int StateInLoop = unchecked(1609338446);
    public const int StateMakimonoLoop = unchecked(419576147);
    /// <summary>
    /// Change1 to Change14 are unrelated numbers. Change_Ok, Change_Ng, ChangeUp and ChangeDown
    /// below are separate from the series.
    /// </summary>
    public const int Change1 = unchecked(-1192060799);
    public const int Change2 = unchecked(570149179);
    public const int Change3 = unchecked(1459419565);
    public const int Change4 = unchecked(-929534962);
    public const int Change5 = unchecked(-1080075112);
    public const int Change6 = unchecked(647367970);
    public const int Change7 = unchecked(1368473012);
    public const int Change8 = unchecked(-1053941723);
    public const int Change9 = unchecked(-1238822733);
    public const int Change10 = unchecked(1859952143);
    public const int Change11 = unchecked(433827481);
    public const int Change12 = unchecked(-2133655773);
    public const int Change13 = unchecked(-136982603);
    public const int Change14 = unchecked(1773230614);
    public const int Open = unchecked(-1536130140);
    public const int StateOpenLoop = unchecked(-131852999);
    public const int StateCutIn = unchecked(1416387446);
    public const int SevenStateOnLoop = unchecked(101258046);
    public const int DoraHandCha = unchecked(961831858);
    /// <summary>
    /// Each of the Ok/Ng pairs (InOk, InNg, DoorOutOk, DoorOutNg, OutOk, OutNg, SmorkOutOk,
    /// SmorkOutNG, IpinexpOutOk, IpinexpOutNG, BoxOk, BoxNg) holds its own value; SmorkOutNG and
    /// IpinexpOutNG end in upper-case NG.
    /// </summary>
    public const int InOk = unchecked(-702757852);
    public const int InNg = unchecked(-961431218);
    public const int DoorOutOk = unchecked(938416012);
    public const int DoorOutNg = unchecked(658664166);
    public const int LvUp = unchecked(-1323759853);
    public const int OutOk = unchecked(-1024794003);
    public const int OutNg = unchecked(-767058169);
    public const int SmorkEnd = unchecked(625935736);
    public const int SmorkOutOk = unchecked(210644008);
    public const int SmorkOutNG = unchecked(-1295428312);
    public const int IpinexpOutOk = unchecked(110856159);
    public const int IpinexpOutNG = unchecked(372701877);
    public const int RyuLoop = unchecked(-1303674881);
    public const int ChainLoop = unchecked(-712243506);
    /// <summary>
    /// The level series starts with InLv1 and continues as Lv2 to Lv4; there is no Lv1 member.
    /// </summary>
    public const int InLv1 = unchecked(1904178477);
    public const int Lv2 = unchecked(255747238);
    public const int Lv3 = unchecked(2017023024);
    public const int Lv4 = unchecked(-430063213);
    public const int Ok = unchecked(2044517703);
    public const int Ng = unchecked(1769054253);
    public const int SmorkStart = unchecked(572703073);
    public const int SmorkGauge = unchecked(2139112947);
    public const int InFromTakarabako = unchecked(1713396500);
    public const int InFromIpinexp = unchecked(1240238538);
    public const int InFromDoor = unchecked(-1645646483);
    public const int InFromEnmaku = unchecked(1186635633);
    public const int MakimonoEnd = unchecked(550124946);
    public const int BoxIn = unchecked(-1964326360);
    public const int BoxOk = unchecked(-1394962143);
    public const int BoxNg = unchecked(-1132991413);
    public const int Ura = unchecked(-1966655213);
    /// <summary>
    /// Aori1 to Aori14 put no underscore before the number, like SevenChallenge.Daikoku_aori1, and
    /// share no value with either aori series there.
    /// </summary>
    public const int Aori1 = unchecked(-1281285537);
    public const int Aori2 = unchecked(715682789);
    public const int Aori3 = unchecked(1571767155);
    public const int Aori4 = unchecked(-1010051376);
    public const int Aori5 = unchecked(-1261640122);
    public const int Aori6 = unchecked(767932412);
    public const int Aori7 = unchecked(1522698090);
    public const int Aori8 = unchecked(-897737989);
    public const int Aori9 = unchecked(-1116034451);
    public const int Aori10 = unchecked(263991910);
    public const int Aori11 = unchecked(2025521904);
    public const int Aori12 = unchecked(-508406966);
    public const int Aori13 = unchecked(-1766497316);
    public const int Aori14 = unchecked(147977855);
    public const int Change_Ok = unchecked(-405196317);
    public const int Change_Ng = unchecked(-143373175);
    public const int InHp = unchecked(322476815);
    public const int InHpEtc = unchecked(1507524433);
    public const int Navi = unchecked(-22808137);
    public const int OpenRight = unchecked(-539832350);
    public const int OpenLeft = unchecked(-241382050);
    public const int ChangeDown = unchecked(-347246711);
    public const int ChangeUp = unchecked(-887423163);
    /// <summary>
    /// bbTehaiOut starts in lower case, and End (16528305) differs from ResultWindow.StateEnd.
    /// </summary>
    public const int bbTehaiOut = unchecked(586804790);
    public const int End = unchecked(16528305);
}
}
