create database if not exists test;
use test;
create table if not exists savepic (size int, file longblob, name varchar(255));
