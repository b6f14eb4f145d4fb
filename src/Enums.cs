// Enum numbers are stored: GameState, JKey, ShotType and Anim travel as bytes, the settings file keeps
// GameLevel, GraphicLevel, EngineMode and Squad as ints, the tournament save keeps EULevel and
// EURegion, and data/players keeps Foots, MainPos and TacticPos. Append new members at the end only.

// none (0) means no match was played yet, so MenuIntro opens the main menu at the first start.
public enum GameMode { none, quickMatch, tournamet, multiPlayer }

public enum NetworkMode { server, client }

public enum GameState
{
	Continue, Centre, Goal, GoalPosition, Out, Tanc, Corner, CornerPosition,
	Freekick, FreekickPosition, Penalty, Offside, HalfTime, FullTime, ExtraTime
}

public enum Weather { clear, snow }

// d3 (0) is the default the settings menu writes when nothing is saved.
public enum EngineMode { d3, d2 }

public enum GraphicLevel { low, high }

public enum GameLevel { easy, hard }

public enum ControlType { user, automatic }

// The settings menu calls the side view "near", the camera "normal": both are the default 0.
public enum CameraView { near, normal = near, wide, top }

// 0..4 are the keys of the squad list in MenuTactics (0 = "4 - 5 - 1").
public enum Squad { x_rand, x_4_4_2, x_4_3_3, x_3_5_2, x_3_4_3 }

public enum MainPos { G, D, M, F }

// Line order (User.GetAcePlayers sorts by it): keeper, defence, midfield, attack; left to right.
public enum TacticPos { None, GK, DL, DC, DR, DMC, ML, MC, MR, AMC, FL, FC, FR }

public enum ZonesId { GK, DC, DL, DR, MC, ML, MR, DMC, AMC, FC, FL, FR }

// Member names are the AnimationClip names.
public enum Anim
{
	none,
	adimla, adimla_geri, adimla_sag_yan, adimla_sol_yan, dusme, dusme_har, from_hand_sinyal_1,
	isinma_1, isinma_2, isinma_3, k_degaj, k_kalkma, k_kalkma_sag_yan, k_kalkma_sol_yan,
	k_top_al_1, k_top_al_2, k_top_al_3, k_top_al_4, k_top_al_5, k_top_atma, k_top_cel_hav_1, k_top_cel_hav_2,
	k_top_cel_sag_hav, k_top_cel_sag_yer, k_top_cel_sol_hav, k_top_cel_sol_yer, k_top_kap_yer,
	k_ziplama_sag_2_1, k_ziplama_sag_2_2, k_ziplama_sag_2_3, k_ziplama_sag_3_1, k_ziplama_sag_3_2, k_ziplama_sag_3_3,
	k_ziplama_sol_2_1, k_ziplama_sol_2_2, k_ziplama_sol_2_3, k_ziplama_sol_3_1, k_ziplama_sol_3_2, k_ziplama_sol_3_3,
	kafa_vurus, kalkma, kayma, kayma_1, kosu, kosu_eyik, kosu_sevinc,
	pas_ayak_ici, pas_ayak_ici_har, pas_ayak_ucu, pas_kont_ayak_hav, pas_kont_gogus,
	poz_bekleyis, poz_dik_1, poz_eyik, sendeleme, sinyal_bekle_1,
	sut_sag_ayak, sut_sag_ayak_dengesiz_1, sut_sag_ayak_dengesiz_2, sut_sag_ayak_har,
	sut_sol_ayak, sut_sol_ayak_dengesiz_1, sut_sol_ayak_dengesiz_2, sut_sol_ayak_har, tac_atisi,
	top_calma, top_kont_ayak_hav, top_kont_ayak_hav_har, top_kont_ayak_yer, top_kont_ayak_yer_har,
	top_kont_gogus, top_kont_gogus_har, top_kont_indirme, top_kont_kafa_har,
	top_sur, top_sur_geri, top_sur_hizli, top_sur_sag_yan, top_sur_sol_yan, top_sur_yavas,
	topa_yon_ver_sag, topa_yon_ver_sol, topla_don_sag, topla_don_sol,
	uzuntu_1, uzuntu_2, uzuntu_3, uzuntu_k, vole_sag_ayak,
	yurume, yurume_eyik, yurume_geri, yurume_geri_eyik, yurume_sag_bak, yurume_sag_yan, yurume_sag_yan_eyik,
	yurume_sol_bak, yurume_sol_yan, yurume_sol_yan_eyik,
	d1_faul, d1_faul2,
	d2_dusme, d2_dusme_har, d2_faul, d2_faul2, d2_k_degaj, d2_k_kalkma_sag_yan, d2_k_kalkma_sol_yan,
	d2_k_top_al_1, d2_k_top_al_2, d2_k_top_atma, d2_k_top_cel_hav, d2_k_top_cel_sag_yer, d2_k_top_cel_sol_yer, d2_k_top_kap_yer,
	d2_k_ziplama_sag_1, d2_k_ziplama_sag_2, d2_k_ziplama_sag_3, d2_k_ziplama_sol_1, d2_k_ziplama_sol_2, d2_k_ziplama_sol_3,
	d2_kafa_vurus, d2_kayma, d2_poz_dik_1, d2_poz_eyik, d2_sendeleme, d2_sevinc, d2_sinyal_bekle_1,
	d2_sut_ayak_hav, d2_sut_ayak_ucu, d2_sut_dengesiz, d2_sut_sag_ayak, d2_sut_sol_ayak, d2_tac_atisi,
	d2_top_calma, d2_top_kont_hav, d2_top_kont_hav_har, d2_top_kont_sut_ayak_hav, d2_top_kont_yer, d2_top_kont_yer_har,
	d2_top_sur, d2_top_sur_geri, d2_top_sur_hizli, d2_top_sur_sag_yan, d2_top_sur_sol_yan,
	d2_topa_yon_ver_sag, d2_topa_yon_ver_sol, d2_topla_don_sag, d2_topla_don_sol, d2_topu_bekle_1,
	d2_uzuntu_1, d2_uzuntu_2, d2_yurume, d2_yurume_eyik, d2_yurume_sag_yan, d2_yurume_sag_yan_eyik,
	d2_yurume_sol_yan, d2_yurume_sol_yan_eyik
}

public enum AnimMode { loop, once, onceWait }

public enum BallControlType { none, control, controlAndMove, controlAndShot, shot, handShot, jumpAndControl }

public enum MoveState { stop, moving }

public enum PassDir { wings, centre }

public enum PassType { normal, normalLong, through }

public enum Dutys { positioning, goPoint, goBall, goPass, makePress }

public enum SysDutys { none, useCentre, useCentre2, useTanc, useOut, useCorner, useFreekick, usePenalty, makeBaraj }

public enum Attacks { none, counterAttack }

public enum Wings { NULL, left, middle, right }

// In the order GameLoader adds the wing areas to PositionManager.
public enum WingSide { leftIn, leftOut, middle, middleLeft, middleRight, rightIn, rightOut }

public enum BallAction { none, hiding }

public enum JKey { none, pass, through, shot, sprint, press, select, dash }

public enum CardState { none, warning, yellow, yellowToRed, red }

public enum DisabilityState { none, mild, normal }

public enum Foots { R, L, LR, B }

public enum PointState { dribble, defence, offence }

public enum PositionType { dot, shot, goal }

// Order matters: the code compares levels and steps them with ++.
public enum EULevel { m1, m2, m3, roundOf16, quarterFinals, semiFinals, final }

// all (0) is what a tournament gets when no region was picked; MenuTournament turns it into europa.
public enum EURegion { all, europa, america, asia, none }

// symbol_Name: Country splits each name at '_'; the symbols are the EUTeam ids.
public enum Countrys
{
	fra_France, esp_Spain, ger_Germany, eng_England, por_Portugal, bel_Belgium,
	ita_Italy, sui_Switzerland, cro_Croatia, aut_Austria, rus_Russia, ukr_Ukraine,
	cze_CzechRepublic, swe_Sweden, pol_Poland, rou_Romania, svk_Slovakia, hun_Hungary,
	tur_Turkey, irl_Ireland, isl_Iceland, wal_Wales, alb_Albania, nir_NorthernIreland,
	usa_USA, col_Colombia, cri_CostaRica, pry_Paraguay, bra_Brazil, ecu_Ecuador, hti_Haiti, per_Peru,
	mex_Mexico, ury_Uruguay, jam_Jamaica, ven_Venezuela, arg_Argentina, chl_Chile, pan_Panama, bol_Bolivia,
	aus_Australia, kor_KoreaRepublic, omn_Oman, kwt_Kuwait, uzb_Uzbekistan, sau_SaudiArabia, chn_ChinaPR, prk_KoreaDPR,
	irn_Iran, are_UAE, qat_Qatar, bhr_Bahrain, jpn_Japan, jor_Jordan, irq_Iraq, pse_Palestine
}

public enum Selection { none, penaltyUser, freekickUser }

public enum SortType { asc, desc }

public enum MsgBoxBtn { ok, yesNo, continueCancel }
