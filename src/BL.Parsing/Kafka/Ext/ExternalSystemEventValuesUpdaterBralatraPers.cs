/*
 * Normalizes the account number of external system events that report a panel power supply
 * failure. ShouldRun gates Update by event type. Update builds a fresh policy on each call and
 * rewrites the account number in place, keeping its trailing characters and left-padding to a
 * fixed length. Exceptions go to the suppress policy, so a failed update leaves the event as it
 * was instead of stopping processing.
 */
using System;


using System.Linq;


using WeR.Infrastructure.Interfaces.KafkaEvents;

using WeR.Infrastructure.ExceptionsHandler;

using WeR.Infrastructure.Enums;



namespace BL.Parsing.Kafka.Ext 

{
    public class ExternalSystemEventValuesUpdaterBralatraPers : IExternalSystemEventValuesUpdater

    {
        public bool ShouldRun(IExternalSystemEvent systemEvent)
        {
            try
            {
                return (systemEvent.EventType == ExternalSystemEventTypesEnum.PanelPowerSupplyFailure);
            }
            catch (Exception ex)
            {
                HandledExceptionManager.ProcessException(ExceptionHandlingPolicyTypeEnum.Suppress, ex);
                // If reading the event type throws, the updater still reports that it should run.
                return true;// run with caution
            }
        }

        public void Update(IExternalSystemEvent systemEvent)

        {
            try
            {
                var policy = GetAccountNumberPolicy();
                var original = systemEvent.AccountNumber;
                // Math.Max clamps the start index for short inputs. For example, "1234567890"
                // keeps "567890" and pads to "00567890", while "123" gives Max(0, 3-6) = 0, keeps
                // the whole string and pads to "00000123". A null account number makes this line
                // throw; the catch suppresses it and leaves the account number unchanged.
                var extracted= original.Substring(Math.Max(0, original.Length - policy.NumOfCharsToKeep)).PadLeft(policy.TotalLength, policy.CharToPad);
                systemEvent.AccountNumber = extracted;
            }
            catch (Exception ex)
            {
                HandledExceptionManager.ProcessException(ExceptionHandlingPolicyTypeEnum.Suppress, ex);
                // run with caution
            }

        }

        /// <summary>
        /// Returns null if construction throws; Update then throws on the null policy, and its own
        /// catch suppresses that.
        /// </summary>
        private ExternalSystemEventUpdatePersBralatraAccountNumberPolicy GetAccountNumberPolicy()
        {
            try
            {
                return new ExternalSystemEventUpdatePersBralatraAccountNumberPolicy();
            }
            catch (Exception ex)
            {
                HandledExceptionManager.ProcessException(ExceptionHandlingPolicyTypeEnum.Suppress, ex);
                return null;
            }
        }


    }

    /// <summary>
    /// Holds the account number formatting rules: a total length of 8, the last 6 characters kept,
    /// and '0' as the pad character. The constructor sets them through the property setters, so a
    /// keep count below the total length means any result is exactly TotalLength characters long.
    /// </summary>
    public class ExternalSystemEventUpdatePersBralatraAccountNumberPolicy

    {
        private int _totalLength;
        private int _numOfCharsToKeep;
        private char _charToPad;

        public ExternalSystemEventUpdatePersBralatraAccountNumberPolicy()
        {
            TotalLength = 8;
            NumOfCharsToKeep = 6;
            CharToPad = '0';
        }

        /// <summary>
        /// The getters' catch fallbacks return the same values the constructor assigns.
        /// </summary>
        public int TotalLength
        {
            get
            {
                try
                {
                    return _totalLength;
                }
                catch (Exception ex)
                {
                    HandledExceptionManager.ProcessException(ExceptionHandlingPolicyTypeEnum.Suppress, ex);
                    return 8; // default
                }
                
            }
            set
            {
                try
                {
                    _totalLength = value;
                }
                catch (Exception ex)
                {
                    HandledExceptionManager.ProcessException(ExceptionHandlingPolicyTypeEnum.Suppress, ex);
                }
            }
        }
        public int NumOfCharsToKeep
        {
            get
            {
                try
                {
                    return _numOfCharsToKeep;
                }
                catch (Exception ex)
                {
                    HandledExceptionManager.ProcessException(ExceptionHandlingPolicyTypeEnum.Suppress, ex);
                    return 6;// default
                }
               
            }
            set
            {
                try
                {
                    _numOfCharsToKeep = value;
                }
                catch (Exception ex)
                {
                    HandledExceptionManager.ProcessException(ExceptionHandlingPolicyTypeEnum.Suppress, ex);
                }

            }
        }

        public char CharToPad
        {
            get
            {
                try
                {
                    return _charToPad;
                }
                catch (Exception ex)
                {
                    HandledExceptionManager.ProcessException(ExceptionHandlingPolicyTypeEnum.Suppress, ex);
                    return '0';
                }
                
            }
            set
            {
                try
                {
                    _charToPad = value;
                }
                catch (Exception ex)
                {
                    HandledExceptionManager.ProcessException(ExceptionHandlingPolicyTypeEnum.Suppress, ex);
                }

            }
        }
    }


}
