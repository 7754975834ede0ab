/*
 * Russian texts for the program's window caption, mode names, settings file sections, status line,
 * context menu items and their tooltips, all kept as public static fields.
 */
using System;

/// <summary>
/// Тексты программы на русском
/// </summary>

static class Russian
{
	/// Заголовок и текст окна
	public static string

		Caption = "Монитор",
		Waiting = "Не активно",

		ForMenu = "Выйти",
		Remarks = "Прочтите Remarks.txt !" // файл с описанием горячих клавиш (дополнительных)
		;

	/// <summary>
	/// Three mode names: brightness, contrast and color. Their order matches the setMode values
	/// Display handles, where 0 is brightness, 1 is contrast and any other value is color
	/// temperature.
	/// </summary>
	public static string[] Modes = "Яркость;Контраст;Цвет".Split(';');

	// отметка в списке меню для логического поля
	public static string[] YesNo = "Да;Нет".Split(';');

	// разделы файла настроек
	public static string

		Windows = "Для Windows Vista, …", Running = "Уже работает (в памяти)",
		Ini_Start = "Программа читает файл при старте и записывает его на выходе",
		Ini_Modes = "Режимы (Можно удалять и добавлять)",
		Ini_HKeys = "Клавиши (Заданные порядком)",
		Ini_Bools = "Опции (Имя = True, False)",
		Ini_Value = "Различные значения"
	;

	// статусная строка, текущее состояние монитора
	public static string

		Status_AutoStartup = "Автостарт",	Status_ShowOnStart = "На старте",	Status_CanContrast = "Контраст",
		Status_MBrightness = "Яркость",		Status_Temperature = "Цвет",		Status_HKeysHotKey = "Горячие",
		Status_QuickHotKey = "Быстрый",		Status_ModesHotKey = "Режимов",		Status_DigitHotKey = "Набор цифр"
		;

	// пункты контекстного меню
	public static string

		InMenu_NModeHotKey = "Клавиши режима", InMenu_WorksHotKey = "Клавиши действий",
		InMenu_RSignHotKey = "Правый набор знаков", InMenu_USignHotKey = "Верхний набор знаков",
		InMenu_SModeHotKey = "Набор выбора режима", InMenu_BlankHotKey = "Клавиша выключения",
		InMenu_SaverHotKey = "И клавиша хранителя", InMenu_SInfoHotKey = "И клавиша для инфо",

		InMenu_UsePercents = "Числа в процентах", InMenu_WheelIfOver = "Только над окном",
		InMenu_NWheelDelta = "Обратное колесо", InMenu_BOnlyDigits = "Цифры яркости",
		InMenu_RightDigits = "Правые цифры", InMenu_AsSeparated = "И разделители",

		InMenu_IsModesMenu = "Выбор режима", InMenu_TaskbarIcon = "Иконка панели",
		InMenu_TrySetLight = "Пытаться для яркости", InMenu_TryContrast = "Пытаться для контраста", InMenu_TrySetColor = "Пытаться для температуры"
		;

	// подсказки для пунктов меню
	public static string

		InHelp_ShowOnStart = "Показывать окно на старте", InHelp_AutoStartup = "Запускать вместе с Windows",
		InHelp_MBrightness = "Устанавливать яркость режимов", InHelp_CanContrast = "Устанавливать контраст режимов",
		InHelp_Temperature = "Устанавливать температуру цвета", InHelp_ModesHotKey = "Горячие клавиши режимов",
		InHelp_HKeysHotKey = "Общий набор горячих клавиш", InHelp_DigitHotKey = "Горячие клавиши набора цифр",
		InHelp_QuickHotKey = "Горячие клавиши быстрого режима",

		InHelp_For = "Показать - Спрятать ...", InHelp_Sub = "Уменьшить (-, Клик. Ctrl, Shift)", InHelp_Add = "Увеличить (+, Клик. Ctrl, Shift)",
		InHelp_Set = "Следующее (Яркость, Контраст, Цвет)", InHelp_App = "Применить (Space, Клик. Ctrl, Shift)",
		InHelp_Cur = "Текущее (Яркость : Контраст : Цвет)",	InHelp_List = "Режимы. Имя ( Я : К : Т ). Alt-Enter"
	;

	// подписи значений режима
	public static string InHelp_Brightness = "Яркость";
	/// <summary>
	/// Labels for a mode's values. They match the brightness, contrast and temperature fields that
	/// the mode list tooltip shows inside parentheses.
	/// </summary>
	public static string InHelp_Contrast = "Контраст";
	public static string InHelp_Color = "Цвет";

	/// <summary>
	/// Label for a mode's name field.
	/// </summary>
	public static string InHelp_Name = "Имя";
}
