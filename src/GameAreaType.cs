/// <summary>
/// The game's areas (towns, houses, roads, caves). 100/105/110/115 are the four floors of Nami's
/// cave (NamiCaveDailyBattle casts them).
/// </summary>
public enum GameAreaType
{
    None = 0,
    FT_T1 = 10,
    FT_T1_H1_L1 = 11,
    FT_T1_H8_L7 = 12,
    WA_T1 = 20,
    WA_T1_H4_L1 = 21,
    WO_F4_A1 = 30,
    WI_T1 = 40,
    WI_T2 = 41,
    WI_T2_H5_L1 = 42,
    WI_F1_A1 = 43,
    FI_T1 = 50,
    FI_T1_H9_L1 = 51,
    FI_T2 = 52,
    MA_T1 = 60,
    TH_T1 = 70,
    TH_T1_H1_L1 = 71,
    PS_F4_A1 = 80,
    Road_119_CAVE_1 = 90,
    Road_119_HOUSE_1 = 91,
    NM_F1_A1 = 100,
    NM_F2_A1 = 105,
    NM_F3_A1 = 110,
    NM_F4_A1 = 115
}
