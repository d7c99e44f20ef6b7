-- Stand-in for the broker's ODIN feed database (SQL Server there): last traded price per scrip.
CREATE TABLE Feed (nMarketSegmentId INTEGER, nToken INTEGER, nLTP REAL);
INSERT INTO Feed VALUES (1, 2885, 2450.5), (1, 1594, 1510.25), (1, 11536, 3890);
