-- Units of the MTL factory and the stations they have passed.
CREATE TABLE IF NOT EXISTS mtl_unit (
    psn VARCHAR(64) NOT NULL PRIMARY KEY,
    work_order VARCHAR(64) NOT NULL
);

CREATE TABLE IF NOT EXISTS mtl_station_pass (
    psn VARCHAR(64) NOT NULL,
    station VARCHAR(64) NOT NULL,
    passed_at DATETIME NOT NULL,
    PRIMARY KEY (psn, station)
);
