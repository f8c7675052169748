using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Perfil del jugador: el catálogo de skins y poderes (leído de Resources/Data/Skins), las gemas,
/// las skins desbloqueadas y las marcas de tutoriales y opciones. Todo lo del jugador se guarda en
/// PlayerPrefs.
/// </summary>
public class UserProfile {
    private const string CATALOGUE_PATH = "Data/Skins";
    // Gemas por cada gol de una partida ganada.
    private const int GEMS_PER_GOAL = 10;

    private const string GEMS_KEY = "GemsWon";
    private const string SKIN_UNLOCKED_KEY = "SkinUnlocked_";
    private const string TUTORIAL_DONE_KEY = "TutorialDone";
    private const string INGAME_TUTORIAL_DONE_KEY = "IngameTutorialDone";
    private const string POWER_TUTORIAL_DONE_KEY = "PowerTutorialDone";
    private const string STICKERS_POPUP_SHOWN_KEY = "StickersPopupShown";
    private const string SHARED_SOMETHING_KEY = "SharedSomething";
    private const string IS_PREMIUM_KEY = "IsPremium";
    private const string MUSIC_ENABLED_KEY = "MusicEnabled";
    private const string SFX_ENABLED_KEY = "SFXEnabled";

    private static UserProfile m_Instance;
    public static UserProfile Instance {
        get {
            // Se crea la primera vez que se usa y lee el catálogo una sola vez.
            if (m_Instance == null) {
                m_Instance = new UserProfile();
            }
            return m_Instance;
        }
    }

    private List<SkinInfo> skins = new List<SkinInfo>();
    private Dictionary<PowerType, PowerInfo> powers = new Dictionary<PowerType, PowerInfo>();

    private UserProfile() {
        LoadCatalogue();
    }

    #region Catálogo

    /// <summary>
    /// Una línea por entrada, campos separados por '|'; las vacías y las que empiezan por # no cuentan.
    /// power|PowerType|Nombre|powerPerSecond
    /// skin|Nombre|PowerType|Planeta|UnlockMode|GemsNeeded|MatchesNeeded|MaterialColor|RimColor|RimPower
    /// </summary>
    private void LoadCatalogue() {
        TextAsset catalogue = Resources.Load<TextAsset>(CATALOGUE_PATH);
        foreach (string rawLine in catalogue.text.Split('\n')) {
            string line = rawLine.Trim();
            if (line.Length == 0 || line.StartsWith("#")) {
                continue;
            }
            string[] fields = line.Split('|');
            for (int i = 0; i < fields.Length; i++) {
                fields[i] = fields[i].Trim();
            }
            switch (fields[0]) {
                case "power":
                    PowerInfo power = new PowerInfo();
                    power.Name = fields[2];
                    power.powerPerSecond = float.Parse(fields[3], CultureInfo.InvariantCulture);
                    powers[(PowerType)System.Enum.Parse(typeof(PowerType), fields[1])] = power;
                    break;
                case "skin":
                    SkinInfo skin = new SkinInfo();
                    skin.Name = fields[1];
                    skin.Power = (PowerType)System.Enum.Parse(typeof(PowerType), fields[2]);
                    skin.Planet = fields[3];
                    skin.UnlockMode = (UnlockMode)System.Enum.Parse(typeof(UnlockMode), fields[4]);
                    skin.GemsNeeded = int.Parse(fields[5], CultureInfo.InvariantCulture);
                    skin.MatchesNeeded = int.Parse(fields[6], CultureInfo.InvariantCulture);
                    skin.MaterialColor = ParseColor(fields[7]);
                    skin.RimColor = ParseColor(fields[8]);
                    skin.RimPower = float.Parse(fields[9], CultureInfo.InvariantCulture);
                    skins.Add(skin);
                    break;
                default:
                    DebugUtils.LogWarning("UserProfile: línea desconocida en el catálogo: " + line);
                    break;
            }
        }
    }

    // Colores en hexadecimal: #RRGGBB.
    private static Color ParseColor(string hex) {
        hex = hex.TrimStart('#');
        float r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
        float g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
        float b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
        return new Color(r, g, b, 1f);
    }

    /// <summary>
    /// Un nombre desconocido devuelve una SkinInfo vacía.
    /// </summary>
    public SkinInfo GetSkinInfo(string skinName) {
        foreach (SkinInfo skin in skins) {
            if (skin.Name == skinName) {
                return skin;
            }
        }
        return new SkinInfo();
    }

    public PowerInfo GetPowerInfo(PowerType type) {
        PowerInfo power;
        if (powers.TryGetValue(type, out power)) {
            return power;
        }
        return new PowerInfo();
    }

    /// <summary>
    /// Skin al azar distinta de excludedName, entre las de poder o las normales; con onlyUnlocked
    /// solo entre las desbloqueadas. Sin candidatas devuelve una SkinInfo vacía.
    /// </summary>
    public SkinInfo GetRandomSkinInfo(string excludedName, bool onlyUnlocked, bool powerSkins) {
        List<SkinInfo> candidates = new List<SkinInfo>();
        foreach (SkinInfo skin in skins) {
            if (skin.Name == excludedName) {
                continue;
            }
            if ((skin.Power != PowerType.NonPower) != powerSkins) {
                continue;
            }
            if (onlyUnlocked && !IsSkinUnlocked(skin)) {
                continue;
            }
            candidates.Add(skin);
        }
        if (candidates.Count == 0) {
            return new SkinInfo();
        }
        return candidates[Random.Range(0, candidates.Count)];
    }

    #endregion

    #region Skins y gemas

    /// <summary>
    /// Las gratis lo están siempre, las de Facebook tras compartir algo y las de gemas al comprarlas.
    /// </summary>
    public bool IsSkinUnlocked(SkinInfo info) {
        switch (info.UnlockMode) {
            case UnlockMode.Free:
                return true;
            case UnlockMode.Facebook:
                return SharedSomething;
            default:
                return PlayerPrefs.GetInt(SKIN_UNLOCKED_KEY + info.Name, 0) == 1;
        }
    }

    /// <summary>
    /// Con gemas suficientes las paga, desbloquea la skin y lo guarda; si no, devuelve false.
    /// </summary>
    public bool BuyKittenSkin(SkinInfo info) {
        int gems = GetGemsWon();
        if (gems < info.GemsNeeded) {
            return false;
        }
        PlayerPrefs.SetInt(GEMS_KEY, gems - info.GemsNeeded);
        PlayerPrefs.SetInt(SKIN_UNLOCKED_KEY + info.Name, 1);
        PlayerPrefs.Save();
        return true;
    }

    public int GetGemsWon() {
        return PlayerPrefs.GetInt(GEMS_KEY, 0);
    }

    public void IncrementGemsWon(int amount) {
        PlayerPrefs.SetInt(GEMS_KEY, GetGemsWon() + amount);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Una victoria da gemas por cada gol marcado; el empate y la derrota no dan ninguna.
    /// </summary>
    public int CalculateGemsWon(int scoreLeft, int scoreRight) {
        if (scoreLeft > scoreRight) {
            return scoreLeft * GEMS_PER_GOAL;
        }
        return 0;
    }

    #endregion

    #region Marcas

    public bool TutorialDone {
        get { return GetFlag(TUTORIAL_DONE_KEY, false); }
        set { SetFlag(TUTORIAL_DONE_KEY, value); }
    }

    public bool IngameTutorialDone {
        get { return GetFlag(INGAME_TUTORIAL_DONE_KEY, false); }
        set { SetFlag(INGAME_TUTORIAL_DONE_KEY, value); }
    }

    public bool PowerTutorialDone {
        get { return GetFlag(POWER_TUTORIAL_DONE_KEY, false); }
        set { SetFlag(POWER_TUTORIAL_DONE_KEY, value); }
    }

    public bool StickersPopupShown {
        get { return GetFlag(STICKERS_POPUP_SHOWN_KEY, false); }
        set { SetFlag(STICKERS_POPUP_SHOWN_KEY, value); }
    }

    public bool SharedSomething {
        get { return GetFlag(SHARED_SOMETHING_KEY, false); }
        set { SetFlag(SHARED_SOMETHING_KEY, value); }
    }

    public bool IsPremium {
        get { return GetFlag(IS_PREMIUM_KEY, false); }
        set { SetFlag(IS_PREMIUM_KEY, value); }
    }

    // Música y efectos empiezan activados.
    public bool MusicEnabled {
        get { return GetFlag(MUSIC_ENABLED_KEY, true); }
        set { SetFlag(MUSIC_ENABLED_KEY, value); }
    }

    public bool SFXEnabled {
        get { return GetFlag(SFX_ENABLED_KEY, true); }
        set { SetFlag(SFX_ENABLED_KEY, value); }
    }

    private static bool GetFlag(string key, bool defaultValue) {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    private static void SetFlag(string key, bool value) {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }

    #endregion
}
