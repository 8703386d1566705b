/*
 * Resolves user-facing strings once, in the static constructor on first use. Four come from
 * SmartLocalization's LanguageManager in a language picked from the system language; the rate-app
 * texts are fixed English with a Russian replacement. Loading them switches LanguageManager's
 * current language as a side effect.
 */
using SmartLocalization;
using UnityEngine;

public class UIStrings : MonoBehaviour
{
	public static readonly string UpgradeToProButton;

	public static readonly string FreeTrialButton;

	public static readonly string ProVersionDialog;

	public static readonly string ScreenshotSaved;

	public static readonly string RateAppTitleText;
	public static readonly string RateAppContentText;
	public static readonly string RateAppNoButtonText;
	public static readonly string RateAppLaterButtonText;
	public static readonly string RateAppRateButtonText;

	static UIStrings()
	{
		UIStrings.UpgradeToProButton = UIStrings.GetLocalizedText("UpgradeToProButton");
		UIStrings.FreeTrialButton = UIStrings.GetLocalizedText("FreeTrialButton");
		UIStrings.ProVersionDialog = UIStrings.GetLocalizedText("ProVersionDialog");
		UIStrings.ScreenshotSaved = UIStrings.GetLocalizedText("ScreenshotSaved");

		// These defaults apply to every system language except Russian, including the localized
		// ones above.
		UIStrings.RateAppTitleText = "Rate This App";
		UIStrings.RateAppContentText = "Enjoying Primal Paint?   Please take a moment to rate it!";
		UIStrings.RateAppNoButtonText = "No, Thanks";
		UIStrings.RateAppLaterButtonText = "Later";
		UIStrings.RateAppRateButtonText = "Rate Now";

		if (Application.systemLanguage == SystemLanguage.Russian)
		{
			UIStrings.RateAppTitleText = "Оцени это приложение";
			UIStrings.RateAppContentText = "Наслаждаясь Primal Paint? Пожалуйста, найдите время, чтобы оценить его!";
			UIStrings.RateAppNoButtonText = "Нет, спасибо";
			UIStrings.RateAppLaterButtonText = "Позже";
			UIStrings.RateAppRateButtonText = "Оценить сейчас";
		}
	}

	private static string GetLocalizedText(string key)
	{
		// Portuguese maps to pt-BR, Spanish to es-MX, Russian to ru, and any other system
		// language, German for instance, to en.
		string languageCode = "en";
		SystemLanguage systemLanguage = Application.systemLanguage;
		if (systemLanguage != SystemLanguage.Portuguese)
		{
			if (systemLanguage != SystemLanguage.Spanish)
			{
				if (systemLanguage == SystemLanguage.Russian)
				{
					languageCode = "ru";
				}
			}
			else
			{
				languageCode = "es-MX";
			}
		}
		else
		{
			languageCode = "pt-BR";
		}
		// The language changes only when it differs, so later keys do not reload it.
		if (languageCode != LanguageManager.Instance.CurrentlyLoadedCulture.languageCode)
		{
			LanguageManager.Instance.ChangeLanguage(languageCode);
		}
		return LanguageManager.Instance.GetTextValue(key);
	}
}
