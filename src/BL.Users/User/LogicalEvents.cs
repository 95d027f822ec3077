/*
 * Turns an incoming alert message into numeric alert category codes. The constructor fills a
 * lookup from the codes 1 to 13 to AlertTypes values, and the property exposes it.
 * GetCpUsrTblLogicalEvent builds its own table from event kind to alert type and code on each run.
 * It then yields the code for the message's event. A null message or an event kind missing from
 * that table yields 13. The event table writes its codes as literals and never reads the
 * constructor's lookup, so any change to one must be matched by hand in the other.
 */
using LORRITOR.Zeus.Core.Model.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Users.User
{
    /// <summary>
    /// Holds no state besides the code-to-AlertTypes lookup, which is built once per instance in
    /// the constructor and shared by every later read of the property.
    /// </summary>
    public class LogicalEvents: WeR.Infrastructure.Interfaces.Users.ILogicalEvents
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public LogicalEvents()
        {
            // Runs in the constructor so NumericConvertToAlertTypesList is never null once an
            // instance exists.
            LoadNumericConvertToAlertTypesList();
        }
        /// <summary>
        /// Backing field for NumericConvertToAlertTypesList, assigned only through that property's
        /// private setter when the constructor loads the lookup.
        /// </summary>
        IDictionary<int, AlertTypes> ev;

        /// <summary>
        /// Create AlertTypes dictionary with Enums.
        /// </summary>
        private void LoadNumericConvertToAlertTypesList()
        {
            // A ConcurrentDictionary is stored behind the IDictionary interface, so the Add calls
            // below go through IDictionary.Add, which throws ArgumentException if a key is already
            // present.
            NumericConvertToAlertTypesList = new ConcurrentDictionary<int, AlertTypes>();
            //Numeric Convert To AlertTypes List
            NumericConvertToAlertTypesList.Add(1, AlertTypes.AppointmentCancellation);
            // Keys run from 1 to 13 with no gaps, one per line, so each key may appear only once
            // or construction fails. A code added to the event table in GetCpUsrTblLogicalEvent
            // needs its own line here for callers that turn codes back into AlertTypes.
            NumericConvertToAlertTypesList.Add(2, AlertTypes.AppointmentChange);
            NumericConvertToAlertTypesList.Add(3, AlertTypes.AppointmentReminder);
            NumericConvertToAlertTypesList.Add(4, AlertTypes.AppointmentConfirmation);
            NumericConvertToAlertTypesList.Add(5, AlertTypes.PrescriptionChange);
            NumericConvertToAlertTypesList.Add(6, AlertTypes.PrescriptionReminder);
            NumericConvertToAlertTypesList.Add(7, AlertTypes.PrescriptionReadyForCollection);
            NumericConvertToAlertTypesList.Add(8, AlertTypes.PrescriptionRequestConfirmation);
            NumericConvertToAlertTypesList.Add(9, AlertTypes.TestResultAvailable);
            NumericConvertToAlertTypesList.Add(10, AlertTypes.CareNeeded);
            NumericConvertToAlertTypesList.Add(11, AlertTypes.CareReview);
            NumericConvertToAlertTypesList.Add(12, AlertTypes.TestReminder);
            NumericConvertToAlertTypesList.Add(13, AlertTypes.CoronavirusTestResult);
        }

        /// <summary>
        /// Numeric AlertTypes dictionary with Enums.
        /// </summary>
        public IDictionary<int, AlertTypes> NumericConvertToAlertTypesList { get { return ev; } private set { ev = value; } }

        /// <summary>
        /// Written as an iterator, so no code in the body runs until the result is enumerated. The
        /// null check, the table build and the lookup all happen at enumeration time, and they run
        /// again each time the sequence is enumerated. For every known event the matching inner
        /// dictionary holds exactly one pair, so the sequence always has exactly one element. For
        /// example, ADL_GP_APPOINTMENT_DNA maps to AppointmentCancellation and yields 1, while
        /// ADL_BOOK_TEST yields 14.
        /// </summary>
        public IEnumerable<int> GetCpUsrTblLogicalEvent(IAlertMsg alertMsg)
        {
            // Keys are event kinds, and each must appear only once, because a repeated key in a
            // collection initializer throws ArgumentException when the table is built. Each value
            // is a one-entry dictionary pairing an AlertTypes value with its numeric code, and
            // only the code is yielded. Several event kinds share a code: all six cancellation and
            // did-not-attend events give 1, and the eight pathology, radiology and COVID result
            // events give 13.
            IDictionary<EHCP_EVENT, Dictionary<AlertTypes, int>> dt = new Dictionary<EHCP_EVENT, Dictionary<AlertTypes, int>>()
            {
                //Cancel events
                { EHCP_EVENT.ADL_FHIR_APPOINTMENT_CANCELLED, new Dictionary<AlertTypes,int>() { { AlertTypes.AppointmentCancellation, 1 }}},
                { EHCP_EVENT.ADL_GP_APPOINTMENT_CANCELLED, new Dictionary<AlertTypes,int>() { { AlertTypes.AppointmentCancellation, 1 }}},
                { EHCP_EVENT.ADL_APPOINTMENT_CANCEL_BY_CALLER, new Dictionary<AlertTypes,int>() { { AlertTypes.AppointmentCancellation, 1 }}},
                { EHCP_EVENT.ADL_APPOINTMENT_CANCEL_BY_GP, new Dictionary<AlertTypes,int>() { { AlertTypes.AppointmentCancellation, 1 }}},
                { EHCP_EVENT.ADL_APPOINTMENT_CANCEL_GP_EXTERNAL, new Dictionary<AlertTypes,int>() { { AlertTypes.AppointmentCancellation, 1 }}},
                { EHCP_EVENT.ADL_GP_APPOINTMENT_DNA, new Dictionary<AlertTypes,int>() { { AlertTypes.AppointmentCancellation, 1 }}},

                //Appointment change
                { EHCP_EVENT.ADL_APPOINTMENT_CONFIRMED, new Dictionary<AlertTypes,int>() { { AlertTypes.AppointmentChange, 2 }}},
                { EHCP_EVENT.ADL_GP_APPOINTMENT_CONFIRMED, new Dictionary<AlertTypes,int>() { { AlertTypes.AppointmentChange, 2}}},

                //Appointment reminder
                { EHCP_EVENT.ADL_PATIENT_APPOINTMENT_REMINDER, new Dictionary<AlertTypes,int>() { { AlertTypes.AppointmentReminder, 3}}},

                { EHCP_EVENT.ADL_APPOINTMENT_BOOKED, new Dictionary<AlertTypes,int>() { { AlertTypes.AppointmentConfirmation, 4 }}},
                { EHCP_EVENT.ADL_FHIR_APPOINTMENT_CREATED, new Dictionary<AlertTypes,int>() { { AlertTypes.AppointmentConfirmation, 4 }}},
                { EHCP_EVENT.ADL_GP_APPOINTMENT_BOOKED, new Dictionary<AlertTypes,int>() { { AlertTypes.AppointmentConfirmation, 4 }}},

                //Prescription change
                { EHCP_EVENT.GP_MEDICATION_REPEAT_ADD_UPDATE, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionChange, 5 }}},
                { EHCP_EVENT.GP_MEDICATION_REPEAT_REMOVE, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionChange, 5 }}},
                { EHCP_EVENT.GP_MEDICATION_REPEAT_REMINDER, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionChange, 5 }}},

                //Prescription reminder
                { EHCP_EVENT.PRESCRIPTION_REPEAT_COLLECTION_REMINDER, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionReminder, 6 }}},
                { EHCP_EVENT.PRESCRIPTION_REPEAT_ORDERING_REMINDER, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionReminder, 6 }}},

                //PrescriptionReadyForCollection
                { EHCP_EVENT.PRESCRIPTION_READY_FOR_COLLECTION, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionReadyForCollection, 7 }}},
                { EHCP_EVENT.PRESCRIPTION_READY_FOR_COLLECTION_REPEAT, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionReadyForCollection, 7 }}},
                { EHCP_EVENT.PRESCRIPTION_READY_FOR_COLLECTION_REPEAT_WITH_APPOINTMENT, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionReadyForCollection, 7 }}},
                { EHCP_EVENT.PRESCRIPTION_READY_FOR_COLLECTION_REPEAT_SENT_TO_PHARMACY, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionReadyForCollection, 7 }}},
                { EHCP_EVENT.GP_MEDICATION_AVAILABLE, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionReadyForCollection, 7 }}},

                //Prescription request/ordering confirmation
                { EHCP_EVENT.PRESCRIPTION_REQUEST_ORDERING_CONFIRMATION, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionRequestConfirmation, 8 }}},
                { EHCP_EVENT.GP_MEDICATION_REQUEST_ORDERING_CONFIRMATION, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionRequestConfirmation, 8 }}},
                { EHCP_EVENT.PRESCRIPTION_NONCLINICAL_REQUEST, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionRequestConfirmation, 8 }}},
                { EHCP_EVENT.PRESCRIPTION_NONCLINICAL_REQUEST_EXPEDITE, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionRequestConfirmation, 8 }}},
                { EHCP_EVENT.GP_MEDICATION_NONCLINICAL_REQUEST, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionRequestConfirmation, 8 }}},
                { EHCP_EVENT.GP_MEDICATION_NONCLINICAL_REQUEST_EXPEDITE, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionRequestConfirmation, 8 }}},
                
                { EHCP_EVENT.ADL_GP_HEALTHCARE_SERVICE_PATIENT_COMMUNICATION, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionRequestConfirmation, 8 }}},
                { EHCP_EVENT.ADL_TFORGE_SEND_SUBDOCS_TO_THIRD_PARTY, new Dictionary<AlertTypes,int>() { { AlertTypes.PrescriptionRequestConfirmation, 8 }}},

                //TestResultAvailable
                { EHCP_EVENT.ADL_GP_CHA_ASSESSMENT_REQUEST_DETAILS_FINISHED, new Dictionary<AlertTypes,int>() { { AlertTypes.TestResultAvailable, 9 }}},

                //CareNeeded
                { EHCP_EVENT.ADL_SECURE_MESSAGE_FROM_GP_ADD_TO_MENU, new Dictionary<AlertTypes,int>() { { AlertTypes.CareNeeded, 10 }}},
                { EHCP_EVENT.ADL_SECURE_MESSAGE_FROM_GP_ADD_TO_TASK, new Dictionary<AlertTypes,int>() { { AlertTypes.CareNeeded, 10 }}},
                { EHCP_EVENT.ADL_SECURE_MESSAGE_CARE_REVIEW, new Dictionary<AlertTypes,int>() { { AlertTypes.CareNeeded, 10 }}},

                //CareReview
                { EHCP_EVENT.ADL_SECURE_MESSAGE_CARE_REVIEW_ADD_TO_MENU,  new Dictionary<AlertTypes,int>() { { AlertTypes.CareReview, 11 }}},
                { EHCP_EVENT.ADL_SECURE_MESSAGE_CARE_REVIEW_ADD_TO_TASK,  new Dictionary<AlertTypes,int>() { { AlertTypes.CareReview, 11 }}},

                //TestReminder
                { EHCP_EVENT.ADL_PATIENT_TEST_REMINDER,  new Dictionary<AlertTypes,int>() { { AlertTypes.TestReminder, 12 }}},
                { EHCP_EVENT.ADL_PATIENT_TEST_TASK_CREATED,  new Dictionary<AlertTypes,int>() { { AlertTypes.TestReminder, 12 }}},
                { EHCP_EVENT.ADL_PATIENT_VACCINATION_REMINDER,  new Dictionary<AlertTypes,int>() { { AlertTypes.TestReminder, 12 }}},
                { EHCP_EVENT.KIOSK_TEST_ADD_TO_MENU,  new Dictionary<AlertTypes,int>() { { AlertTypes.TestReminder, 12 }}},
                { EHCP_EVENT.KIOSK_TEST_ADD_TO_TASK,  new Dictionary<AlertTypes,int>() { { AlertTypes.TestReminder, 12 }}},
                { EHCP_EVENT.ADL_ADD_TEST_TO_MENU,  new Dictionary<AlertTypes,int>() { { AlertTypes.TestReminder, 12 }}},

                //CoronavirusTestResult
                { EHCP_EVENT.ADL_COVID_PATHOLOGY_POSITIVE_RESULT_RECIEVED, new Dictionary<AlertTypes,int>() { { AlertTypes.CoronavirusTestResult, 13 }}},
                { EHCP_EVENT.ADL_COVID_PATHOLOGY_NEGATIVE_RESULT_RECIEVED, new Dictionary<AlertTypes,int>() { { AlertTypes.CoronavirusTestResult, 13 }}},
                { EHCP_EVENT.GP_COVID_PATHOLOGY_RESULT_RECIEVED, new Dictionary<AlertTypes,int>() { { AlertTypes.CoronavirusTestResult, 13 }}},
                { EHCP_EVENT.GP_COVID_PATHOLOGY_RESULT_SHARED_TO_PATIENT, new Dictionary<AlertTypes,int>() { { AlertTypes.CoronavirusTestResult, 13 }}},
                { EHCP_EVENT.ADL_COVID_PATIENT_POSITIVE_TEST, new Dictionary<AlertTypes,int>() { { AlertTypes.CoronavirusTestResult, 13 }}},
                { EHCP_EVENT.PATHOLOGY_TEST_RESULT, new Dictionary<AlertTypes,int>() { { AlertTypes.CoronavirusTestResult, 13 }}},
                { EHCP_EVENT.RADIOLOGY_TEST_RESULT, new Dictionary<AlertTypes,int>() { { AlertTypes.CoronavirusTestResult, 13 }}},
                { EHCP_EVENT.RADIOLOGY_TEST_RESULT_AVAILABLE, new Dictionary<AlertTypes,int>() { { AlertTypes.CoronavirusTestResult, 13 }}},

                //BookTestFromKiosk
                { EHCP_EVENT.ADL_BOOK_TEST, new Dictionary<AlertTypes,int>() { { AlertTypes.BookTestFromKiosk, 14 }}},
                { EHCP_EVENT.ADL_REGISTERED_TEST_RECIEVED, new Dictionary<AlertTypes,int>() { { AlertTypes.BookTestFromKiosk, 14 }}},
                { EHCP_EVENT.ADL_TEST_HEALTHCARE_SERVICE_FIND_FREE_SLOT, new Dictionary<AlertTypes,int>() { { AlertTypes.BookTestFromKiosk, 14 }}},
            };

            // The fallback code 13 is the same number the constructor maps to
            // CoronavirusTestResult. Single returns it because the list holds exactly one item.
            List<int> retvalue = new List<int>() { 13 };

            // A null message yields the fallback instead of throwing, so callers always receive
            // one code.
            if (alertMsg is null)
            {
                // Yields 13 as the only element for a null message.
                yield return retvalue.Single();
                // Ends the sequence so the lookup below is never reached with a null message.
                yield break;
            }

            // Only checks that the event kind is present and discards the value. An unknown kind
            // would make the indexer on the loop below throw KeyNotFoundException, so this check
            // must stay before it.
            if (!dt.TryGetValue(alertMsg.SpecificEvent.ehcpEvent, out _))
            {
                // An event kind missing from the table falls back to 13, the same code as a null
                // message.
                yield return retvalue.Single();
                // Stops after the fallback so the indexer below is only used for kinds that exist
                // in the table.
                yield break;
            }
            // The inner dictionary always holds one pair, so this loop runs exactly once. For
            // ADL_PATIENT_APPOINTMENT_REMINDER it visits AppointmentReminder with 3.
            foreach (var item in dt[alertMsg.SpecificEvent.ehcpEvent])
            {
                // Only the numeric code is returned. Callers who need the AlertTypes value must
                // map it back through NumericConvertToAlertTypesList, which covers 1 to 13.
                yield return item.Value;
            }
        }
    }
}
