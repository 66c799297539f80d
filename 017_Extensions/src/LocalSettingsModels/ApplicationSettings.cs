using System;

namespace Extensions.LocalSettingsModels;

/// <summary>
/// Настройки главного окна
/// </summary>
public class ApplicationSettings
{
    /// <summary>
    /// Идентификатор настроек
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Развернута ли панель навигации
    /// </summary>
    public bool IsElementNavigationMenuExpanded { get; set; }

    /// <summary>
    /// Ширина главного окна
    /// </summary>
    public double ApplicationWidth { get; set; }

    /// <summary>
    /// Высота главного окна
    /// </summary>
    public double ApplicationHeight { get; set; }

    /// <summary>
    /// Развернуто ли главное окно
    /// </summary>
    public bool ApplicationExpanded { get; set; }

    /// <summary>
    /// Время последнего запроса на получение трудоемкости сотрудников
    /// </summary>
    public DateTime LastTimeRequestLaborCost { get; set; }

    /// <summary>
    /// Скрытые рейтинги у компрессоров файлов по userId
    /// </summary>
    public RUserRatingHidden IsUserRatingHidden { get; set; }
    
    /// <summary>
    /// Defaults to false, so documents saved before this property existed read it as false.
    /// </summary>
    public bool AbsenceHoursIsFiltering { get; set; } = false;
}
