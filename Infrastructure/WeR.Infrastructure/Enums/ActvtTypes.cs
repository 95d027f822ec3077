namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// Activity (device) types. The report types carry the activity device id they stand for
    /// (the day-story reads a device id as its type; ids from 100 up are "other room" devices).
    /// </summary>
    public enum ActvtTypes
    {
        None = 0,
        Bedroom = 1,
        AckFrontDoor = 2,
        BathroomEvent = 3,
        BathroomEventBathroom = 4,
        CabinetEvent = 5,
        FridgeEventCabinet = 6,
        ShowerEvent = 7,
        CameraEvent = 8,
        Out_of_home = 9,

        ACTVT_MAIN = 200,
        ACTVT_ALTERNATE,
        ACTVT_TECH,
        ACTVT_SILVER,
        ACTVT_GOLD,
        ACTVT_ALARM_VERIFY,
        ACTVT_PREVENTION,
        ACTVT_MEDICAL,
        ACTVT_RFID,
        ACTVT_FIRE,
        ACTVT_AUX_MEDICAL,
        ACTVT_PANIC,
        ACTVT_PERS_EMERG,
        ACTVT_CALLBACK,
        ACTVT_TECH_CALLBACK,
        ACTVT_REMOTE_KEY,
        ACTVT_SOS,
        ACTVT_PENDANT,

        OWNER = 300,
        OWNER_ADMIN,
        OWNER_FULL_ADMIN,
        OWNER_WINDOWS,
        USER,
        INSTALLER,
        INSTALLATION_ADMIN,
        RETAIL_ADMIN,
        SERVICE_ADMIN,
        REMOTE_MONITORING_LICENSEE,
        MOBILE_DEVICE,
        CAMERA,
        HARDWIRE_RESPONSE,
        WIFI_RESPONSE,
        ZIGBEE_RESPONSE,
        DIY_RESPONSE,
        PANEL,
        GATEWAY,
        POSTMAN_DEVICE,

        // the day story's tags (Devices.ActivityType of a staff or resident tag): detections, not rooms
        Staff = 400,
        Resident = 401
    }
}
