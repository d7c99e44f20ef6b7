-- Stand-in for the broker's ODIN trading database (SQL Server there): holdings and the day's trades.
CREATE TABLE Holding (sUserId TEXT, sGroupId TEXT, nMarketSegmentId INTEGER, nToken INTEGER, nISINCode TEXT, sSymbol TEXT, nFreeORSettledHolding INTEGER, nObligationHolding INTEGER);
-- nBuySell: 1 buy, 2 sell
CREATE TABLE Trade (sUserId TEXT, sGroupId TEXT, nMarketSegmentId INTEGER, nToken INTEGER, nISINCode TEXT, sSymbol TEXT, nBuySell INTEGER, nQuantity INTEGER);
INSERT INTO Holding VALUES ('DEMO', 'G1', 1, 2885, 'INE002A01018', 'RELIANCE', 100, 20), ('DEMO', 'G1', 1, 1594, 'INE009A01021', 'INFY', 50, 0);
INSERT INTO Trade VALUES ('DEMO', 'G1', 1, 1594, 'INE009A01021', 'INFY', 2, 10), ('DEMO', 'G1', 1, 11536, 'INE467B01029', 'TCS', 1, 5);
