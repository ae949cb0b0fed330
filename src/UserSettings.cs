/// <summary>
/// Exposes a fixed set of remembered user choices (six folder paths, a history sort column and a
/// descending-sort flag) as typed static properties backed by AppSettingsManager. Nothing is cached
/// in this class: every getter calls a Read method with its own key and a fallback default, and
/// every setter passes the value straight to the matching Save method. Each property uses its own
/// private key constant, so the properties never read or write each other's values.
/// </summary>
public static class UserSettings
{
    /// <summary>
    /// Each key string is the name a value is stored under. Changing one makes its getter look up a
    /// different entry, so a value saved under the old name stops being read and the default comes
    /// back.
    /// </summary>
    private const string LastUsedSavedFileFolderSettingKey = "last_save_snippet_dir";
    private const string LastUsedInsertProjectFileFolderSettingKey = "last_insert_file_dir";
    private const string LastUsedOptionsFolderSettingKey = "last_options_folder";
    private const string LastUsedSourceFolderSettingKey = "last_source_folder";
    private const string LastUsedTargetFolderSettingKey = "last_target_folder";
    private const string LastUsedSourceProjectFolderSettingKey = "last_source_project_folder";
    private const string PreferredHistorySortColumnSettingKey = "preferred_history_sort_column";
    private const string PreferSortHistoryDescendingSettingKey = "prefer_history_sort_descending";

    /// <summary>
    /// Each folder getter falls back to an empty string when the key gives no stored value, so
    /// callers see "" rather than null for a folder that was never remembered.
    /// </summary>
    public static string LastUsedSavedFileFolder
    {
        get { return AppSettingsManager.ReadSetting(LastUsedSavedFileFolderSettingKey, ""); }
        set { AppSettingsManager.SaveSetting(LastUsedSavedFileFolderSettingKey, value); }
    }

    public static string LastUsedInsertProjectFileFolder
    {
        get { return AppSettingsManager.ReadSetting(LastUsedInsertProjectFileFolderSettingKey, ""); }
        set { AppSettingsManager.SaveSetting(LastUsedInsertProjectFileFolderSettingKey, value); }
    }

    public static string LastUsedOptionsFolder
    {
        get { return AppSettingsManager.ReadSetting(LastUsedOptionsFolderSettingKey, ""); }
        set { AppSettingsManager.SaveSetting(LastUsedOptionsFolderSettingKey, value); }
    }

    public static string LastUsedSourceFolder
    {
        get { return AppSettingsManager.ReadSetting(LastUsedSourceFolderSettingKey, ""); }
        set { AppSettingsManager.SaveSetting(LastUsedSourceFolderSettingKey, value); }
    }

    public static string LastUsedTargetFolder
    {
        get { return AppSettingsManager.ReadSetting(LastUsedTargetFolderSettingKey, ""); }
        set { AppSettingsManager.SaveSetting(LastUsedTargetFolderSettingKey, value); }
    }

    public static string LastUsedSourceProjectFolder
    {
        get { return AppSettingsManager.ReadSetting(LastUsedSourceProjectFolderSettingKey, ""); }
        set { AppSettingsManager.SaveSetting(LastUsedSourceProjectFolderSettingKey, value); }
    }

    /// <summary>
    /// The getter falls back to 0. The setter stores any int with no range check, so callers must
    /// make sure the value is a valid column index.
    /// </summary>
    public static int PreferredHistorySortColumn
    {
        get { return AppSettingsManager.ReadIntSetting(PreferredHistorySortColumnSettingKey, 0); }
        set { AppSettingsManager.SaveIntSetting(PreferredHistorySortColumnSettingKey, value); }
    }

    /// <summary>
    /// The getter falls back to false, so sorting is not descending until true has been saved.
    /// </summary>
    public static bool PreferSortHistoryDescending
    {
        get { return AppSettingsManager.ReadBoolSetting(PreferSortHistoryDescendingSettingKey, false); }
        set { AppSettingsManager.SaveBoolSetting(PreferSortHistoryDescendingSettingKey, value); }
    }
}
