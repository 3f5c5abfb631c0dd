/// <summary>
/// Kind of a mail, read from the mail's "type" number. Quest, achievement, attendance, event,
/// carnival and seven-day mails are handled by their own screens; the rest are common mail.
/// </summary>
public enum MailType
{
    other = 1,
    dailyQuest = 2,
    WeeklyQuest = 3,
    main = 4,
    achievement = 5,
    attendance = 6,
    @event = 7,
    montylyCard = 8,
    carnivalTask = 9,
    carnivalPrize = 10,
    sevenLogin = 11,
    sevenPay = 12
}
