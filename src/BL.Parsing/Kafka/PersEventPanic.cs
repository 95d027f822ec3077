/*
 * Models a panic-button event. The externally set PanicType picks the EHCP_EVENT code, and
 * GetAlertMessage uses that code to choose which alarm object to resolve from the IoC container.
 * Each alarm is filled with the attribute list built by GetAdditionalAttributes.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.KafkaEvents;

namespace BL.Parsing.Kafka;

/// <summary>
/// Событие кнопки тревоги ЕГТС
/// </summary>
public class PersEventPanic: ExternalSystemEventBase, IExternalSystemEventPanic
{
	private ExternalSystemPanicTypeEnum _panicType;
	private string _additionalOpActCode;

	/// <inheritdoc />
	public override EHCP_EVENT EhcpEvent
	{
		get
		{
			switch (PanicType)
			{
				case ExternalSystemPanicTypeEnum.Panic:
					return EHCP_EVENT.PANIC;

				case ExternalSystemPanicTypeEnum.Emergency:
					return EHCP_EVENT.PANIC_EMERGENCY;

				case ExternalSystemPanicTypeEnum.Cancel:
					return EHCP_EVENT.PANIC_CANCEL;

				// Any panic type other than the three named values maps to PANIC, so it produces
				// an ordinary panic alarm.
				default:
					return EHCP_EVENT.PANIC;
			}
		}
	}

	/// <inheritdoc />
	public override ExternalSystemEventTypesEnum EventType
	{
		get { return ExternalSystemEventTypesEnum.Panic; }
	}

	/// <inheritdoc />
	public override ExternalSystemStateTypeEnum StateType
	{
		get { return ExternalSystemStateTypeEnum.Unknown; }
	}

	/// <inheritdoc />
	public ExternalSystemPanicTypeEnum PanicType
	{
		get { return _panicType; }
		set { _panicType = value; }
	}

	/// <inheritdoc />
	public string AdditionalOpActCode
	{
		get { return _additionalOpActCode; }
		set { _additionalOpActCode = value; }
	}

	/// <summary>
	/// Получить сообщение для алертов
	/// </summary>
	public IAlertMsg GetAlertMessage()
	{
		// The base message is kept as is; only its SpecificEvent is replaced by the alarm chosen
		// below.
		var result = base.GetAlertMessage();

		switch (EhcpEvent)
		{
			case EHCP_EVENT.PANIC:

				var alarm = IocManager.Instance.Resolve<IEHCP_PANIC_ALARM>();
				// The panic alarm gets the default panic type and a zero radio percentage instead
				// of values taken from this event.
				alarm.alertPanicType = default(WeR.Infrastructure.Enums.PanicType);
				alarm.rssRadioPercentage = 0;
				alarm.ehcpEvent = EhcpEvent;
				// Each case calls GetAdditionalAttributes separately, so every alarm receives its
				// own attribute list.
				alarm.AdditionalAttributes = GetAdditionalAttributes();

				result.SpecificEvent = alarm;
				break;

			case EHCP_EVENT.PANIC_CANCEL:
				var cancelAlarm = IocManager.Instance.Resolve<IEHCP_EVENT_ALARM_CANCELLED>();
				cancelAlarm.ehcpEvent = EhcpEvent;
				cancelAlarm.AdditionalAttributes = GetAdditionalAttributes();

				result.SpecificEvent = cancelAlarm;
				break;

			case EHCP_EVENT.PANIC_EMERGENCY:
				var emergencyPanicAlarmHandled = IocManager.Instance
					.Resolve<IEHCP_EVENT_Emergency_Panic_Alarm_Handled>();

				emergencyPanicAlarmHandled.ehcpEvent = EhcpEvent;
				emergencyPanicAlarmHandled.AdditionalAttributes = GetAdditionalAttributes();

				result.SpecificEvent = emergencyPanicAlarmHandled;
				break;
		}

		return result;
	}

	/// <inheritdoc />
	public List<KeyValuePair<AlertAttributeTypeEnum, string>> GetAdditionalAttributes()
	{
		// The base attributes are extended with two entries. The first is the panic type's numeric
		// enum value as text. The second is the op-act code, which is added even when it is null.
		var result = base.GetAdditionalAttributes();

		result.Add(
			new KeyValuePair<AlertAttributeTypeEnum, string>(
				AlertAttributeTypeEnum.Panic,
				((int)PanicType).ToString())
		);

		result.Add(
			new KeyValuePair<AlertAttributeTypeEnum, string>(
				AlertAttributeTypeEnum.AdditionalOpActCode,
				AdditionalOpActCode)
		);

		return result;
	}

}
